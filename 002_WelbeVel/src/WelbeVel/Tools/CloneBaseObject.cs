/*
 * Gives serializable subclasses a deep copy through Clone, by writing the whole object graph into
 * memory with BinaryFormatter and reading it back. Subclasses need their own [Serializable]
 * attribute, since it is not inherited.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WelbeVel.Tools
{
    /// <summary>
    /// 可序列化的类(实现ICloneable接口, 供二进制存储)
    /// </summary>
    [Serializable]
    public abstract class CloneBaseObject : ICloneable
    {
        protected CloneBaseObject ()            
        {

        }


        public object Clone ()
        {
            using ( MemoryStream objectStream = new MemoryStream() )
            {
                BinaryFormatter formatter = new BinaryFormatter( null, new System.Runtime.Serialization.StreamingContext( System.Runtime.Serialization.StreamingContextStates.Clone ) );

                formatter.Serialize( objectStream, this );

                // Rewinding is needed because writing left the position at the end.
                objectStream.Seek( 0, SeekOrigin.Begin );
                return formatter.Deserialize( objectStream );
            }
        }
    }
}
