/*
 * Builds the fit-circle tool's window and copies the user's edits into the tool being edited.
 * ShowTool fills the controls while the tool field is null, then sets it, so control events fired
 * during filling write nothing back. After that, each change to the image link or the points grid
 * goes straight into the tool. The grid is saved whole: every edit rebuilds the tool's point list
 * from all rows.
 */
using Kintai.VisionCore;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenviNo
{
    /// <summary>
    /// The fit-circle tool's window: the user links the image and the points here, and the step
    /// shows the image, the points, the circle and its centre and radius here.
    /// </summary>
    public class UI_FitCircle : Form
    {
        private static UI_FitCircle _instance;

        /// <summary>
        /// A closed window is disposed, so the next use gets a new one.
        /// </summary>
        public static UI_FitCircle Instance
        {
            get
            {
                // IsDisposed is checked as well as null because a closed form stays referenced but
                // cannot be shown again.
                if (_instance == null || _instance.IsDisposed)
                    _instance = new UI_FitCircle();
                return _instance;
            }
        }

        internal HWindow_Final hWindow_Final1 = new HWindow_Final();
        internal LinkControls linkControls1 = new LinkControls();
        internal DataGridView dataGridView1 = new DataGridView();
        internal CTextBox cTextBox1 = new CTextBox();
        internal CTextBox cTextBox2 = new CTextBox();
        internal CTextBox cTextBox3 = new CTextBox();

        //编辑中的工具，为空时控件的改动不写入工具
        private FitCircle tool;

        public UI_FitCircle()
        {
            Text = "拟合圆";
            ClientSize = new Size(860, 520);
            hWindow_Final1.SetBounds(10, 10, 640, 500);
            hWindow_Final1.BackColor = Color.Black;
            Controls.Add(hWindow_Final1);

            linkControls1.DataType = DataType.HImage;
            AddRow("输入图像", linkControls1, 10);
            dataGridView1.SetBounds(660, 40, 190, 300);
            dataGridView1.RowHeadersWidth = 30;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.Columns.Add("LinkValue", "X");
            dataGridView1.Columns.Add("LinkValue1", "Y");
            Controls.Add(dataGridView1);
            AddRow("圆心X", cTextBox1, 350);
            AddRow("圆心Y", cTextBox2, 380);
            AddRow("半径", cTextBox3, 410);
            // These three boxes only show the step's centre and radius, so the user cannot edit
            // them.
            cTextBox1.ReadOnly = cTextBox2.ReadOnly = cTextBox3.ReadOnly = true;

            linkControls1.TextChanged += (s, e) =>
            {
                if (tool != null)
                    tool.Linkstring = Link(linkControls1.Text);
            };
            // Adding or removing rows fires these events too, so every grid change reaches
            // SavePoints, including ShowTool's own Rows.Add calls. The null tool check there keeps
            // ShowTool's refill from clearing the list it is reading.
            dataGridView1.CellValueChanged += (s, e) => SavePoints();
            dataGridView1.RowsAdded += (s, e) => SavePoints();
            dataGridView1.RowsRemoved += (s, e) => SavePoints();
        }

        private void AddRow(string label, Control control, int y)
        {
            Controls.Add(new Label { Text = label, Bounds = new Rectangle(660, y + 3, 70, 20) });
            control.SetBounds(730, y, 120, 20);
            Controls.Add(control);
        }

        /// <summary>
        /// Fills the controls from the tool and shows the window; later edits go into that tool.
        /// </summary>
        public void ShowTool(FitCircle tool)
        {
            this.tool = null;
            linkControls1.Text = tool.Linkstring;
            dataGridView1.Rows.Clear();
            for (int i = 0; i < tool.fitCicleOlsit.Count; i++)
                dataGridView1.Rows.Add(tool.fitCicleOlsit[i].LinkValue, tool.fitCicleOlsit[i].LinkValue1);
            // Results left from an earlier tool are blanked until this tool's step runs.
            cTextBox1.TextStr = cTextBox2.TextStr = cTextBox3.TextStr = "";
            this.tool = tool;
            Show();
        }

        //表格的每一行是一个点，按行号存入工具
        private void SavePoints()
        {
            if (tool == null)
                return;
            // Clearing first drops the points of removed rows. The grid's blank new-entry row is
            // skipped, so three filled rows give Num 0, 1 and 2.
            tool.fitCicleOlsit.Clear();
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!row.IsNewRow)
                    tool.fitCicleOlsit[row.Index] = new FitCicleOp { Num = row.Index, LinkValue = Link(row.Cells[0].Value), LinkValue1 = Link(row.Cells[1].Value) };
            }
        }

        private static string Link(object value)
        {
            // Convert.ToString turns a null cell into an empty string, so both an untouched cell
            // and cleared text become a null link.
            string text = Convert.ToString(value);
            return text == "" ? null : text;
        }
    }
}
