// Stand-in for the machine-vision platform (Kintai.VisionCore), which is not available here:
// jobs and their outputs, the tool base class, the job tree, the output pane, the log and the
// controls that a tool's window holds. Only what the fit-circle tool, its tests and its example use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HalconDotNet;

namespace Kintai.VisionCore
{
    public enum DataType { Bool, Double, HImage }

    [Serializable]
    public class ModuleParam
    {
        public int ProjectID;
    }

    [Serializable]
    public abstract class ToolBase
    {
        public ModuleParam ModuleParam = new ModuleParam();

        public abstract bool ExeModule();

        public Cthread GetJoeName()
        {
            return Cthread.FindJobByID(ModuleParam.ProjectID);
        }

        public void AddOutPutParam(string name, string type, object value)
        {
            GetJoeName().AddOutPutParam(name, type, value);
        }
    }

    /// <summary>A job: the outputs of its steps, which later steps read by name.</summary>
    public class Cthread
    {
        static readonly List<Cthread> jobs = new List<Cthread>();
        readonly Dictionary<string, KeyValuePair<string, object>> outputs = new Dictionary<string, KeyValuePair<string, object>>();

        public readonly string jobName;
        public readonly int ID;

        public Cthread(string name)
        {
            jobName = name;
            ID = jobs.Count + 1;
            jobs.Add(this);
        }

        public static Cthread FindJobByName(string name)
        {
            return jobs.Find(j => j.jobName == name);
        }

        public static Cthread FindJobByID(int id)
        {
            return jobs.Find(j => j.ID == id);
        }

        public void AddOutPutParam(string name, string type, object value)
        {
            outputs[name] = new KeyValuePair<string, object>(type, value);
        }

        public object GeOutPutParamByName(string name, DataType type)
        {
            return GeOutPutParamByNamestring(name, type.ToString());
        }

        public object GeOutPutParamByNamestring(string name, string type)
        {
            KeyValuePair<string, object> output;
            return outputs.TryGetValue(name, out output) && output.Key == type ? output.Value : null;
        }
    }

    public class UI_Tool
    {
        public static readonly UI_Tool M_instance = new UI_Tool();
        public readonly TreeView jobView = new TreeView();
    }

    public class UI_Out
    {
        public static readonly UI_Out M_instance = new UI_Out();

        public void Output(string text, Color color)
        {
            Console.WriteLine(text);
        }
    }

    public static class Log
    {
        public static void SaveError(Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
    }

    /// <summary>Where the user enters the name of an output to link.</summary>
    public class LinkControls : TextBox
    {
        public DataType DataType { get; set; }
    }

    public class CTextBox : TextBox
    {
        public string TextStr
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>An image display: the image as a grey area, the XLD contours drawn over it.</summary>
    public class HWindow_Final : Control
    {
        HImage image;
        readonly List<KeyValuePair<HObject, string>> objects = new List<KeyValuePair<HObject, string>>();

        public HWindow_Final()
        {
            DoubleBuffered = true;
        }

        public void HobjectToHimage(HObject obj)
        {
            image = obj as HImage;
            objects.Clear();
            Invalidate();
        }

        public void DispObj(HObject obj, string colour)
        {
            objects.Add(new KeyValuePair<HObject, string>(obj, colour));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (image == null)
                return;
            float scale = Math.Min(Width / (float)image.Width, Height / (float)image.Height);
            e.Graphics.ScaleTransform(scale, scale);
            e.Graphics.FillRectangle(Brushes.Gray, 0, 0, image.Width, image.Height);
            foreach (var obj in objects)
            {
                var xld = obj.Key as HXLDCont;
                if (xld == null)
                    continue;
                using (var pen = new Pen(Color.FromName(obj.Value), 1 / scale))
                    foreach (var line in xld.Lines)
                        e.Graphics.DrawLines(pen, line);
            }
        }
    }
}
