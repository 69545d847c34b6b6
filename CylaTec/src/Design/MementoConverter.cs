using System;

namespace CylaTec.Design
{
    /// <summary>
    /// Converts between two originator types through a shared memento type T; the fields carried
    /// across are exactly those both write and read.
    /// </summary>
    public class MementoConverter<I, J, T> : IConverter<I, J>
        where I : IOriginator<T>, new()
        where J : IOriginator<T>, new()
        where T : new()
    {
        public J Convert(I iobj)
        {
            T mem = new T();
            iobj.WriteTo(mem);
            J jobj = new J();
            jobj.ReadFrom(mem);
            return jobj;
        }

        public I Convert(J jobj)
        {
            T mem = new T();
            jobj.WriteTo(mem);
            I iobj = new I();
            iobj.ReadFrom(mem);
            return iobj;
        }
    }
}
