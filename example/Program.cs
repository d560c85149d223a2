// Does the platform's part for the fit-circle tool: a job with an image and four points' outputs,
// the tool's window, and the tool's step run once a second while the window is open.
using HalconDotNet;
using Kintai.VisionCore;
using System;
using System.Windows.Forms;
using ZenviNo;

static class Program
{
    [STAThread]
    static void Main()
    {
        var job = new Cthread("Job1");
        UI_Tool.M_instance.jobView.SelectedNode = UI_Tool.M_instance.jobView.Nodes.Add("Job1");
        job.AddOutPutParam("Image", DataType.HImage.ToString(), new HImage(640, 480));
        double[] values = { 300, 300, 200, 400, 100, 300, 200, 200 };
        for (int i = 0; i < values.Length; i++)
            job.AddOutPutParam("P" + (i / 2 + 1) + (i % 2 == 0 ? ".X" : ".Y"), DataType.Double.ToString(), values[i]);

        var tool = new FitCircle();
        tool.ModuleParam.ProjectID = job.ID;
        UI_FitCircle.Instance.ShowTool(tool);
        var timer = new Timer { Interval = 1000 };
        timer.Tick += (s, e) => tool.ExeModule();
        timer.Start();
        Application.Run(UI_FitCircle.Instance);
    }
}
