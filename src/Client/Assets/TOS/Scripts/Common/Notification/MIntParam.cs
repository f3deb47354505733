namespace OBDEZA
{
    // An int kept XOR-ed with a key that changes on every write, so memory scanners cannot find the value.
    public class MIntParam
    {
        private static readonly System.Random keys = new System.Random();
        private uint _data, _key;

        public int Value
        {
            get { MByte4 b = new MByte4(); b.uv = _data ^ _key; return b.iv; }
            set { MByte4 b = new MByte4(); b.iv = value; _key = NewKey(); _data = b.uv ^ _key; }
        }

        internal static uint NewKey()
        {
            return (uint)keys.Next() ^ ((uint)keys.Next() << 16);
        }
    }
}
