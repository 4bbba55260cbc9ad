using System;
using System.IO;
using Jurassic;
using Jurassic.Library;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Rest
{
    /// <summary>
    /// A .NET stream as a script object: scripts read and write it through ArrayBuffers; the host
    /// gets the stream back through Wrapped.
    /// </summary>
    public class JsStream : ObjectInstance
    {
        readonly Stream m_stream;

        public JsStream(ScriptEngine engine, Stream stream) : base(engine)
        {
            this.PopulateFunctions();

            m_stream = stream;
        }

        [JSFunction(Name = "close")]
        public void Close()
        {
            try { m_stream.Close(); }
            catch (JavaScriptException) { throw; }
            catch (Exception e) { throw JavaScriptUtils.WrapException(Engine, e); }
        }

        [JSFunction(Name = "flush")]
        public void Flush()
        {
            try { m_stream.Flush(); }
            catch (JavaScriptException) { throw; }
            catch (Exception e) { throw JavaScriptUtils.WrapException(Engine, e); }
        }

        /// <summary>
        /// Reads up to count bytes into buffer from offset on; gives the number of bytes read.
        /// </summary>
        [JSFunction(Name = "read")]
        public int Read(ArrayBufferInstance buffer, int offset, int count)
        {
            try
            {
                var bytes = new byte[count];
                int read = m_stream.Read(bytes, 0, count);
                var view = Engine.Uint8Array.Construct(buffer, offset, count);
                for (int i = 0; i < read; i++)
                    view[i] = (int)bytes[i];
                return read;
            }
            catch (JavaScriptException) { throw; }
            catch (Exception e) { throw JavaScriptUtils.WrapException(Engine, e); }
        }

        [JSFunction(Name = "readByte")]
        public int ReadByte()
        {
            return m_stream.ReadByte();
        }

        [JSFunction(Name = "seek")]
        public void Seek(double offset, int seekOrigin)
        {
            try { m_stream.Seek(Convert.ToInt64(offset), (SeekOrigin)seekOrigin); }
            catch (JavaScriptException) { throw; }
            catch (Exception e) { throw JavaScriptUtils.WrapException(Engine, e); }
        }

        [JSFunction(Name = "write")]
        public void Write(ArrayBufferInstance buffer, int offset, int count)
        {
            try { m_stream.Write(buffer.ToArray(), offset, count); }
            catch (JavaScriptException) { throw; }
            catch (Exception e) { throw JavaScriptUtils.WrapException(Engine, e); }
        }

        [JSFunction(Name = "writeByte")]
        public void WriteByte(int value)
        {
            m_stream.WriteByte(Convert.ToByte(value));
        }

        /// <summary>
        /// Reads the rest of the stream into a new ArrayBuffer.
        /// </summary>
        [JSFunction(Name = "readAll")]
        public ArrayBufferInstance ReadAll()
        {
            using (var ms = new MemoryStream())
            {
                m_stream.CopyTo(ms);
                var bytes = ms.ToArray();
                var buffer = new ArrayBufferInstance(Engine.ArrayBuffer.InstancePrototype, bytes.Length);
                var view = Engine.Uint8Array.Construct(buffer);
                for (int i = 0; i < bytes.Length; i++)
                    view[i] = (int)bytes[i];
                return buffer;
            }
        }

        public Stream Wrapped { get { return m_stream; } }

        [JSProperty(Name = "length")]
        public double Length { get { return m_stream.Length; } }

        [JSProperty(Name = "position")]
        public double Position { get { return m_stream.Position; } }
    }
}
