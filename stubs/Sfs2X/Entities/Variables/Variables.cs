// Stand-in for the SmartFox client's user and room variables: a name, a type and a value set by the server.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public enum VariableType
    {
        NULL,
        BOOL,
        INT,
        DOUBLE,
        STRING,
        OBJECT,
        ARRAY
    }

    public interface Variable
    {
        string Name { get; }
        VariableType Type { get; }
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface UserVariable : Variable
    {
    }

    public interface RoomVariable : Variable
    {
    }

    public abstract class BaseVariable : Variable
    {
        private readonly object _value;

        protected BaseVariable(string name, object value, VariableType type)
        {
            Name = name;
            _value = value;
            Type = type;
        }

        public string Name { get; private set; }
        public VariableType Type { get; private set; }
        public bool GetBoolValue() { return (bool)_value; }
        public int GetIntValue() { return (int)_value; }
        public double GetDoubleValue() { return (double)_value; }
        public string GetStringValue() { return (string)_value; }
        public ISFSObject GetSFSObjectValue() { return (ISFSObject)_value; }
        public ISFSArray GetSFSArrayValue() { return (ISFSArray)_value; }

        // The type of a value read off the wire (see Sfs2X.Protocol.Codec).
        internal static VariableType TypeOf(object value)
        {
            switch (value)
            {
                case bool _: return VariableType.BOOL;
                case int _: return VariableType.INT;
                case string _: return VariableType.STRING;
                case ISFSObject _: return VariableType.OBJECT;
                case ISFSArray _: return VariableType.ARRAY;
                // Long and double values fall through to NULL in this stub, whereas the real
                // client types a double variable as DOUBLE.
                default: return VariableType.NULL;
            }
        }
    }

    public class SFSUserVariable : BaseVariable, UserVariable
    {
        public SFSUserVariable(string name, object value, VariableType type) : base(name, value, type)
        {
        }
    }

    /// <summary>
    /// This class is internal here and takes no type argument, so code outside this assembly cannot
    /// build room variables, whereas the real client's SFSRoomVariable is public.
    /// </summary>
    internal class SFSRoomVariable : BaseVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object value) : base(name, value, TypeOf(value))
        {
        }
    }
}
