// Stand-in for DbCommon.StoreProcedureParameter of the application-server client: one parameter
// of a stored procedure call (RemotingProxy.ExecuteSotreProcedure).
using System.Data;

namespace DbCommon
{
    public class StoreProcedureParameter
    {
        public DbType DbType;
        public ParameterDirection Direction;
        public string Name;
        /// <summary>The input value, or for an output parameter its size.</summary>
        public object Value;

        public StoreProcedureParameter(DbType dbType, ParameterDirection direction, string name, object value)
        {
            DbType = dbType;
            Direction = direction;
            Name = name;
            Value = value;
        }
    }
}
