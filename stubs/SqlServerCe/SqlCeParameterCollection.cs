// Stand-in for System.Data.SqlServerCe.SqlCeParameterCollection and SqlCeParameter (called members only), realised with Mono.Data.Sqlite's SqliteParameter.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection m_parameters;

        internal SqlCeParameterCollection(SqliteParameterCollection parameters)
        {
            m_parameters = parameters;
        }

        public SqlCeParameter this[string sParameterName]
        {
            get { return new SqlCeParameter((SqliteParameter)m_parameters[sParameterName]); }
        }

        /// <summary>
        /// The size is ignored: SQLite does not limit text or blob lengths.
        /// </summary>
        public SqlCeParameter Add(string sParameterName, SqlDbType type, int nSize)
        {
            return Add(sParameterName, type);
        }

        public SqlCeParameter Add(string sParameterName, SqlDbType type)
        {
            SqliteParameter parameter = new SqliteParameter(sParameterName, ToDbType(type));
            m_parameters.Add(parameter);
            return new SqlCeParameter(parameter);
        }

        /// <summary>
        /// Types not listed leave the choice to SQLite, which takes it from the value.
        /// </summary>
        private static DbType ToDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.NVarChar:
                case SqlDbType.NText:
                    return DbType.String;
                case SqlDbType.NChar:
                    return DbType.StringFixedLength;
                case SqlDbType.Image:
                    return DbType.Binary;
                case SqlDbType.Int:
                    return DbType.Int32;
                default:
                    return DbType.Object;
            }
        }
    }

    public sealed class SqlCeParameter
    {
        private readonly SqliteParameter m_parameter;

        internal SqlCeParameter(SqliteParameter parameter)
        {
            m_parameter = parameter;
        }

        public object Value
        {
            get { return m_parameter.Value; }
            set { m_parameter.Value = value; }
        }
    }
}
