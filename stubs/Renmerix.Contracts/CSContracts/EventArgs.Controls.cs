// Stand-in for the outside Renmerix.CSContracts event types (object/string event handlers and args): called members only.
namespace Renmerix.CSContracts
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public delegate void ObjectEventHandler<T>(object sender, ObjectEventArgs<T> e);

    public delegate void StringEventHandler(object sender, StringEventArgs e);

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; }
    }

    public partial class ObjectEventArgs<T> : EventArgs
    {
        public ObjectEventArgs(T obj)
        {
            Object = obj;
        }

        public T Object { get; }
    }

    public partial class StringEventArgs : EventArgs
    {
        public StringEventArgs(string str)
        {
            String = str;
        }

        public string String { get; }
    }
}
