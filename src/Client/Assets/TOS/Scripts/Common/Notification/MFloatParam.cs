namespace OBDEZA
{
    // A float kept like MIntParam: its bits XOR-ed with a key that changes on every write.
    public class MFloatParam
    {
        private uint _data, _key;

        public float Value
        {
            get { MByte4 b = new MByte4(); b.uv = _data ^ _key; return b.fv; }
            set { MByte4 b = new MByte4(); b.fv = value; _key = MIntParam.NewKey(); _data = b.uv ^ _key; }
        }
    }
}
