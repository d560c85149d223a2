/*
 * Fits a circle through three or more points read from other modules' outputs and draws it over a
 * linked image. ExeModule first calls GetImage, which loads the image and resolves unitCell. It
 * then reads X and Y for each entry of fitCicleOlsit, gets the centre from FitCenter and takes the
 * radius as the distance to the first point. Overlays and result text are drawn only when the tool
 * window is visible and its job is the one selected in the job tree. The "模块运行状态" output is set
 * false at the start and true only on success.
 */
using Kintai.VisionCore;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using HalconDotNet;
using System.ComponentModel;

namespace ZenviNo
{
    [Serializable]
    [Category("几何测量")]
    [DisplayName("拟合圆")]
    public class FitCircle : ToolBase
    {


        /// <summary>
        /// Name of the upstream output that supplies the image; while it is null no image is loaded
        /// and ExeModule fails.
        /// </summary>
        internal string Linkstring = null;
        /// <summary>
        /// Point entries keyed by index; ExeModule reads keys 0 to Count-1, so the keys must run
        /// contiguously from 0, or the lookup throws and the run fails.
        /// </summary>
        internal Dictionary<int, FitCicleOp> fitCicleOlsit = new Dictionary<int, FitCicleOp>();

        /// <summary>
        /// Not serialized, so it is null after loading; GetImage looks it up again on first use.
        /// </summary>
        [NonSerialized]
        Cthread unitCell;

        [NonSerialized]
        HImage Image;
        /// <summary>
        /// Can be null after deserialization because it is not serialized, so ExeModule recreates
        /// it before use.
        /// </summary>
        [NonSerialized]
        HXLDCont FitCirclexld = new HXLDCont();

        public FitCircle()
        {
        }


        /// <summary>
        /// Clears Image first so a failed lookup never leaves the previous run's image in place,
        /// since ExeModule tests Image afterwards. It also resolves unitCell, which ExeModule's
        /// display checks depend on, so it must run before them.
        /// </summary>
        public void GetImage()
        {
            try
            {
                Image = null;
                if (unitCell == null)
                {
                    unitCell = GetJoeName();
                }

                if (Linkstring != null)
                {
                    // The type passed to the lookup is whatever the link control in the tool
                    // window currently holds.
                    var type = UI_FitCircle.Instance.linkControls1.DataType;
                    Image = (HImage)unitCell.GeOutPutParamByName(Linkstring, type);
                }
                if (Image != null)
                {
                    if (UI_FitCircle.Instance.Visible)
                    {
                        // Displays only when this tool's job is the job selected in the job tree,
                        // so a run of another job does not draw into this window.
                        if (unitCell.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                        {
                            UI_FitCircle.Instance.hWindow_Final1.HobjectToHimage(Image);
                        }
                    }
                }
            }
            catch
            {
                // Failures are reported but not rethrown; if the lookup or the cast failed, Image
                // is still null from the reset above.
                UI_Out.M_instance.Output("获取对象失败", System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// Estimates the centre by averaging the circumcentre of every index triple (i,j,k) whose
        /// points are not near-collinear, returning PointF.Empty when no triple qualifies or when
        /// an error occurs. Triples are visited in several orders and with repeated indices;
        /// repeated indices give an offset of zero and are skipped. The cost grows with the cube of
        /// the point count.
        /// </summary>
        public static System.Drawing.PointF FitCenter(System.Collections.Generic.List<System.Drawing.PointF> pts, double epsilon = 0.1)
        {
            try
            {
                double x = 0;
                double y = 0;
                int Count = 0;
                for (int i = 0; i < pts.Count; i++)
                {
                    for (int j = 1; j < pts.Count; j++)
                    {
                        for (int k = 2; k < pts.Count; k++)
                        {
                            // Offset is twice the signed area of triangle i,j,k; epsilon filters
                            // out triples too close to a line, whose tiny denominator would throw
                            // the centre far off. For (3,2),(2,3),(1,2) it is (-1)(1) - (-1)(-1) =
                            // -2.
                            double offset =
                              (pts[k].X - pts[j].X) * (pts[j].Y - pts[i].Y)
                              - (pts[j].X - pts[i].X) * (pts[k].Y - pts[j].Y);
                            //这里最好不要等于0，会有误差。
                            if (Math.Abs(offset) > epsilon)
                            {
                                // s, t and u are squared distances from the origin, used in the
                                // closed-form circumcentre. For the example points s=13, t=13 and
                                // u=5, giving centre X = (-13+0+5)/(-4) = 2 and Y =
                                // -(-13+26-5)/(-4) = 2, i.e. (2,2).
                                var s =
                                    Math.Pow(pts[i].X, 2) + Math.Pow(pts[i].Y, 2);
                                var t =
                                    Math.Pow(pts[j].X, 2) + Math.Pow(pts[j].Y, 2);
                                var u =
                                    Math.Pow(pts[k].X, 2) + Math.Pow(pts[k].Y, 2);

                                // Find the circle's center.
                                var centerX = ((pts[k].Y - pts[j].Y) * s
                                    + (pts[i].Y - pts[k].Y) * t
                                    + (pts[j].Y - pts[i].Y) * u) / (2 * offset);
                                var centerY = -((pts[k].X - pts[j].X) * s
                                    + (pts[i].X - pts[k].X) * t
                                    + (pts[j].X - pts[i].X) * u) / (2 * offset);
                                x += centerX;
                                y += centerY;
                                Count++;
                            }
                        }
                    }
                }
                if (Count == 0)
                    return PointF.Empty;
                // Sums are kept in double and only converted to float for the final division.
                return new PointF((float)x / (float)Count, (float)y / (float)Count);
            }
            catch (Exception ex)
            {
                Log.SaveError(ex);

                return PointF.Empty;
            }
        }

        /// <summary>
        /// Each early failure returns false with the status output still false from the first line.
        /// Exceptions from any step are logged and also end in false.
        /// </summary>
        public override bool ExeModule()
        {
            try
            {
                // Publishes false before any work, so every early return leaves the status as
                // failed.
                AddOutPutParam("模块运行状态", DataType.Bool.ToString(), false);
                GetImage();
                if (Image == null)
                {
                    UI_Out.M_instance.Output("输入图像有误", System.Drawing.Color.Red);
                    return false;
                }
                
                // Three entries are the minimum for a circle; collinear points yield an empty
                // centre and fail the step below.
                if (fitCicleOlsit.Count < 3)
                {
                    UI_Out.M_instance.Output("拟合圆至少需要三个点", System.Drawing.Color.Red);
                    return false;
                }

                List<PointF> Planepoint = new List<PointF>();

                var job = Cthread.FindJobByID(ModuleParam.ProjectID);
                //获取各点的输入参数
                for (int i = 0; i < fitCicleOlsit.Count; i++)
                {
                    // Both X and Y link names must be set for every entry; a missing one fails the
                    // whole run rather than skipping that point.
                    if ((fitCicleOlsit[i].LinkValue == null) || (fitCicleOlsit[i].LinkValue1 == null))
                    {
                        UI_Out.M_instance.Output("拟合圆输入坐标点不规范", System.Drawing.Color.Red);
                        return false;
                    }
                    // Each link name is resolved as a "Double" output of the job and cast to
                    // double; a failed cast throws into the catch below.
                    var Param = job.GeOutPutParamByNamestring(fitCicleOlsit[i].LinkValue.ToString(), "Double");
                    var Param1 = job.GeOutPutParamByNamestring(fitCicleOlsit[i].LinkValue1.ToString(), "Double");

                    double x = (double)Param;
                    double y = (double)Param1;

                    Planepoint.Add(new PointF((float)x, (float)y));
                    if (UI_FitCircle.Instance.Visible)
                    {
                        HXLDCont pointCross = new HXLDCont();
                        pointCross.GenCrossContourXld(x, y, 10, 0);
                        if (unitCell.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                        {
                            UI_FitCircle.Instance.hWindow_Final1.DispObj(pointCross, "blue");
                        }
                    }
                }

                var TheNeedCenter = FitCenter(Planepoint);
                if (TheNeedCenter.IsEmpty)
                {
                    UI_Out.M_instance.Output("拟合圆的点共线，无法拟合", System.Drawing.Color.Red);
                    return false;
                }

                // Recreated when null, as happens after deserialization because the field is not
                // serialized.
                if (FitCirclexld == null)
                    FitCirclexld = new HXLDCont();
                // The radius is the distance from the centre to the first point only; for the
                // example, (3,2) to (2,2) gives 1. The distances of the other points are not
                // averaged in.
                double mOffset1 = Planepoint[0].X - TheNeedCenter.X;
                double mOffset2 = Planepoint[0].Y - TheNeedCenter.Y;
                double radiu = Math.Sqrt(Math.Pow(mOffset1, 2) + Math.Pow(mOffset2, 2));

                // Draws a full turn from 0 to 6.28318 radians in the positive direction with a
                // sampling resolution of 1.
                FitCirclexld.GenCircleContourXld(TheNeedCenter.X, TheNeedCenter.Y, radiu, 0, 6.28318, "positive", 1);
                if (UI_FitCircle.Instance.Visible)
                {
                    HXLDCont centerCross = new HXLDCont();
                    centerCross.GenCrossContourXld(TheNeedCenter.X, TheNeedCenter.Y, 20, 0);
                    if (unitCell.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                    {
                        UI_FitCircle.Instance.hWindow_Final1.DispObj(FitCirclexld, "green");
                        UI_FitCircle.Instance.hWindow_Final1.DispObj(centerCross, "red");
                        // Centre and radius appear here with three decimals only; this method
                        // publishes nothing but the run status as output.
                        UI_FitCircle.Instance.cTextBox1.TextStr = TheNeedCenter.X.ToString("0.000");
                        UI_FitCircle.Instance.cTextBox2.TextStr = TheNeedCenter.Y.ToString("0.000");
                        UI_FitCircle.Instance.cTextBox3.TextStr = radiu.ToString("0.000");
                    }
                }
                // Set true only after every check has passed and the circle contour has been
                // generated.
                AddOutPutParam("模块运行状态", DataType.Bool.ToString(), true);
                return true;
            }
            catch (Exception ex)
            {
                AddOutPutParam("模块运行状态", DataType.Bool.ToString(), false);
                Log.SaveError(ex);
                return false;
            }
        }
    }
}
