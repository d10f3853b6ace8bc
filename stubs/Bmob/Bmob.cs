// Stand-in for the Bmob cloud SDK (cn.bmob.io): the user table and the readers/writers of its columns.
using System.Collections.Generic;

namespace cn.bmob.io
{
    // Reads the columns of a row.
    public class BmobInput
    {
        readonly IDictionary<string, object> _data;

        public BmobInput(IDictionary<string, object> data)
        {
            _data = data;
        }

        // The column as text, or null when the row has no such column.
        public string getString(string name)
        {
            object value;
            if (_data == null || !_data.TryGetValue(name, out value) || value == null) return null;
            return value as string ?? value.ToString();
        }
    }

    // Collects the columns of a row.
    public class BmobOutput
    {
        readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public void Put<V>(string key, V value)
        {
            _data[key] = value;
        }

        public Dictionary<string, object> getData()
        {
            return _data;
        }
    }

    public class BmobInt
    {
        readonly int _value;

        public BmobInt(int value)
        {
            _value = value;
        }

        public int Get()
        {
            return _value;
        }

        public static implicit operator BmobInt(int value)
        {
            return new BmobInt(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public class BmobUser
    {
        public string objectId;
        public string username;

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            username = input.getString("username");
        }

        public virtual void write(BmobOutput output, bool all)
        {
            output.Put("objectId", objectId);
            output.Put("username", username);
        }
    }
}
