using System;

namespace WelbeVel.Cloud
{
    /// <summary>
    /// One value of a cloud save: its bytes and the type they are read back as.
    /// </summary>
    [Serializable]
    public class DataInfo
    {
        public DataType DataType;
        public byte[] value;
    }
}
