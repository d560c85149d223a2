using HalconDotNet;
using Kintai.VisionCore;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using ZenviNo;

// The window and the job tree are single instances shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FitCircleTests
{
    // A job selected in the job tree, with an image and the points (0,0), (2,0), (0,2) as outputs
    // V0..V5, and a new tool of that job opened in its window.
    static FitCircle NewTool(string jobName)
    {
        var job = new Cthread(jobName);
        job.AddOutPutParam("Image", DataType.HImage.ToString(), new HImage(640, 480));
        double[] values = { 0, 0, 2, 0, 0, 2 };
        for (int i = 0; i < values.Length; i++)
            job.AddOutPutParam("V" + i, DataType.Double.ToString(), values[i]);
        var node = UI_Tool.M_instance.jobView.Nodes.Add(jobName);
        UI_Tool.M_instance.jobView.SelectedNode = node;
        var tool = new FitCircle();
        tool.ModuleParam.ProjectID = job.ID;
        UI_FitCircle.Instance.ShowTool(tool);
        return tool;
    }

    // Types the links into the window as a user would: the image link, then the points' cells
    // row by row; null leaves a cell empty.
    static void Link(string image, params string[] cells)
    {
        var window = UI_FitCircle.Instance;
        window.linkControls1.Text = image;
        for (int i = 0; i < cells.Length; i++)
        {
            if (i % 2 == 0)
                window.dataGridView1.Rows.Add();
            window.dataGridView1.Rows[i / 2].Cells[i % 2].Value = cells[i];
        }
    }

    static readonly string[] ThreePoints = { "V0", "V1", "V2", "V3", "V4", "V5" };

    // Runs the step, which must fail, and returns what it wrote to the output pane.
    static string Fails(FitCircle tool)
    {
        var console = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            Assert.False(tool.ExeModule());
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return console.ToString();
    }

    [Fact]
    public void StepFitsCircleThroughWindow()
    {
        var tool = NewTool("Step");
        Link("Image", ThreePoints);

        Assert.True(tool.ExeModule());
        Assert.Equal("1.000", UI_FitCircle.Instance.cTextBox1.TextStr);
        Assert.Equal("1.000", UI_FitCircle.Instance.cTextBox2.TextStr);
        Assert.Equal("1.414", UI_FitCircle.Instance.cTextBox3.TextStr);
        Assert.Equal(true, Cthread.FindJobByName("Step").GeOutPutParamByName("模块运行状态", DataType.Bool));

        // A later run without the image neither uses the last one nor leaves the status true.
        UI_FitCircle.Instance.linkControls1.Text = "";
        Assert.Contains("输入图像有误", Fails(tool));
        Assert.Equal(false, Cthread.FindJobByName("Step").GeOutPutParamByName("模块运行状态", DataType.Bool));
    }

    [Fact]
    public void StepChecksItsInputs()
    {
        var tool = NewTool("NoImage");
        Link(null, ThreePoints);
        Assert.Contains("输入图像有误", Fails(tool));

        tool = NewTool("TwoPoints");
        Link("Image", "V0", "V1", "V2", "V3");
        Assert.Contains("拟合圆至少需要三个点", Fails(tool));

        tool = NewTool("EmptyCell");
        Link("Image", "V0", "V1", "V2", null, "V4", "V5");
        Assert.Contains("拟合圆输入坐标点不规范", Fails(tool));

        tool = NewTool("Collinear");
        Link("Image", "V0", "V1", "V2", "V3", "V0", "V1");
        Assert.Contains("拟合圆的点共线，无法拟合", Fails(tool));
    }

    [Fact]
    public void FitCenterAveragesCircumcentres()
    {
        var centre = FitCircle.FitCenter(new List<PointF> { new PointF(0, 0), new PointF(2, 0), new PointF(0, 2) });
        Assert.Equal(new PointF(1, 1), centre);

        var collinear = FitCircle.FitCenter(new List<PointF> { new PointF(0, 0), new PointF(1, 1), new PointF(2, 2) });
        Assert.Equal(PointF.Empty, collinear);
    }

    [Fact]
    public void SavedToolKeepsItsLinks()
    {
        var tool = NewTool("Saved");
        Link("Image", ThreePoints);

        var formatter = new BinaryFormatter();
        var stream = new MemoryStream();
        formatter.Serialize(stream, tool);
        stream.Position = 0;
        var loaded = (FitCircle)formatter.Deserialize(stream);

        Assert.True(loaded.ExeModule());
    }
}
