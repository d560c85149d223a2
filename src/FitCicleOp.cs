/*
 * Holds one input point for circle fitting: a sequence number plus two link names, which FitCircle
 * resolves as double outputs of the job, with LinkValue giving X and LinkValue1 giving Y. It is
 * serializable, so the point list is saved along with the tool.
 */
using System;

namespace ZenviNo
{
    [Serializable]
    public class FitCicleOp
    {

        private int _num;
        private string _linkValue;
        private string _linkValue1;

        public FitCicleOp()
        {
            Num = 0;
            LinkValue = null;
            LinkValue1 = null;
        }
        public int Num
        {
            get { return _num; }
            set { _num = value; }
        }
        public string LinkValue
        {
            get
            {
                return this._linkValue;
            }
            set
            {
                this._linkValue = value;
            }
        }

        public string LinkValue1
        {
            get
            {
                return this._linkValue1;
            }
            set
            {
                this._linkValue1 = value;
            }
        }
    }
}
