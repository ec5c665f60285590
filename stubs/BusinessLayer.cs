// Stand-in for the StrataFrame framework's BusinessLayer, which cannot be had here. Written from its callers
// (src/classes.cs, the example and the tests): a DataTable of rows over the connection registered under
// DataSourceKey, with required-field rules, saving under row-version concurrency, field security, data
// binding through the object's own property descriptors, and serialization of its table and current row.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using MicroFour.StrataFrame.Data;
using MicroFour.StrataFrame.Security;

namespace MicroFour.StrataFrame.Business
{
    [Serializable()]
    public abstract class BusinessLayer : Component, ICustomTypeDescriptor, ISerializable
    {
        public delegate void CheckRulesOnCurrentRowEventHandler(CheckRulesEventArgs e);
        public delegate void SetDefaultValuesEventHandler();

        public event CheckRulesOnCurrentRowEventHandler CheckRulesOnCurrentRow;
        public event SetDefaultValuesEventHandler SetDefaultValues;

        private DataTable _CurrentDataTable;
        private int _CurrentRowIndex = -1;
        private RequiredFieldsCollection _RequiredFields = new RequiredFieldsCollection();
        private IBusinessParentRelationship _ParentRelationship;
        private readonly Dictionary<string, string> _BrokenRules = new Dictionary<string, string>();

        protected BusinessLayer()
        {
            _CurrentDataTable = new DataTable(TableName);
            _CurrentDataTable.Columns.AddRange(CreateTableSchema());
        }

        protected BusinessLayer(SerializationInfo info, StreamingContext context)
        {
            _CurrentDataTable = (DataTable)info.GetValue("CurrentDataTable", typeof(DataTable));
            _CurrentRowIndex = info.GetInt32("CurrentRowIndex");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CurrentDataTable", _CurrentDataTable);
            info.AddValue("CurrentRowIndex", _CurrentRowIndex);
        }

        #region " Members the business object describes "

        protected abstract string AllFieldNames { get; }
        public abstract string Database { get; }
        public abstract string[] PrimaryKeyFields { get; }
        public abstract string TableName { get; }
        public abstract string TableSchema { get; }
        protected abstract DataColumn[] CreateTableSchema();
        public abstract List<string> AllFieldsList { get; }
        public abstract Dictionary<string, DbType> FieldDbTypes { get; }
        public abstract BusinessLayerFieldEnumDictionary FieldEnums { get; }
        public abstract Dictionary<string, int> FieldLengths { get; }
        public abstract Dictionary<string, int> FieldNativeDbTypes { get; }
        public abstract Dictionary<string, string> FieldPermissionKeys { get; }
        public abstract Type GetFieldEnumType();
        protected abstract CheckFieldSecurityEventArgsBase CreateNewFieldSecurityEventArgs(Enum Field, string CustomField, string PermissionKey, PermissionInfo Perm);
        protected abstract void OnCheckFieldSecurity(CheckFieldSecurityEventArgsBase e);
        protected abstract bool AreCustomDescriptorsEvaluated { get; }
        protected abstract PropertyDescriptorDictionary PropertyDescriptors { get; }

        public virtual RequiredFieldsCollection RequiredFields
        {
            get
            {
                return _RequiredFields;
            }
            set
            {
                _RequiredFields = value;
            }
        }

        public virtual IBusinessParentRelationship ParentRelationship
        {
            get
            {
                return _ParentRelationship;
            }
            set
            {
                _ParentRelationship = value;
            }
        }

        public string DataSourceKey { get; set; }
        public string RowVersionOrTimestampColumn { get; set; }
        public ConcurrencyTypeOptions UpdateConcurrencyType { get; set; }

        #endregion

        #region " Rows "

        public DataRow CurrentRow
        {
            get
            {
                return _CurrentDataTable.Rows[_CurrentRowIndex];
            }
        }

        public int Count
        {
            get
            {
                return _CurrentDataTable.Rows.Count;
            }
        }

        public bool MoveNext()
        {
            if (_CurrentRowIndex + 1 >= Count)
            {
                return false;
            }
            _CurrentRowIndex++;
            return true;
        }

        /// <summary>
        /// Runs the command on the connection registered under DataSourceKey and replaces the rows with its
        /// result; the first row becomes current.
        /// </summary>
        protected void FillDataTable(DbCommand command)
        {
            command.Connection = OpenConnection();
            _CurrentDataTable.Clear();
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow row = _CurrentDataTable.NewRow();
                    foreach (DataColumn column in _CurrentDataTable.Columns)
                    {
                        object value = reader[column.ColumnName];
                        row[column] = value is DBNull ? value : Convert.ChangeType(value, column.DataType, CultureInfo.InvariantCulture);
                    }
                    _CurrentDataTable.Rows.Add(row);
                }
            }
            _CurrentDataTable.AcceptChanges();
            _CurrentRowIndex = Count > 0 ? 0 : -1;
        }

        public void Add()
        {
            _CurrentDataTable.Rows.Add(_CurrentDataTable.NewRow());
            _CurrentRowIndex = Count - 1;
            if (SetDefaultValues != null)
            {
                SetDefaultValues();
            }
        }

        private DbConnection OpenConnection()
        {
            DbConnection connection = DataSources.Get(DataSourceKey);
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            return connection;
        }

        #endregion

        #region " Rules "

        /// <summary>
        /// The broken rules of the last check, by field name.
        /// </summary>
        public Dictionary<string, string> BrokenRules
        {
            get
            {
                return _BrokenRules;
            }
        }

        protected void AddBrokenRule(Enum Field, string ErrorMessage)
        {
            AddBrokenRule(Field.ToString(), ErrorMessage);
        }

        protected void AddBrokenRule(string FieldName, string ErrorMessage)
        {
            _BrokenRules[FieldName] = ErrorMessage;
        }

        protected void AddBrokenRuleByKey(Enum Field, string ErrorMessageKey)
        {
            AddBrokenRule(Field.ToString(), ErrorMessageKey);
        }

        protected void AddBrokenRuleByKey(string FieldName, string ErrorMessageKey)
        {
            AddBrokenRule(FieldName, ErrorMessageKey);
        }

        private void CheckRulesOfCurrentRow()
        {
            foreach (RequiredField field in RequiredFields)
            {
                object value = CurrentRow[field.FieldName];
                if (value is DBNull || value as string == string.Empty)
                {
                    AddBrokenRule(field.FieldName, "This field is required.");
                }
            }
            if (CheckRulesOnCurrentRow != null)
            {
                CheckRulesOnCurrentRow(new CheckRulesEventArgs());
            }
        }

        #endregion

        #region " Saving "

        /// <summary>
        /// Checks the rules of each added or changed row and writes nothing while one is broken; else inserts
        /// the added rows and updates the changed ones by primary key.
        /// </summary>
        public bool Save()
        {
            int current = _CurrentRowIndex;
            _BrokenRules.Clear();
            List<DataRow> dirty = new List<DataRow>();
            for (int i = 0; i < Count; i++)
            {
                DataRow row = _CurrentDataTable.Rows[i];
                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    _CurrentRowIndex = i;
                    CheckRulesOfCurrentRow();
                    dirty.Add(row);
                }
            }
            _CurrentRowIndex = current;
            if (_BrokenRules.Count > 0)
            {
                return false;
            }
            DbConnection connection = OpenConnection();
            foreach (DataRow row in dirty)
            {
                if (row.RowState == DataRowState.Added)
                {
                    Insert(connection, row);
                }
                else
                {
                    Update(connection, row);
                }
                row.AcceptChanges();
            }
            return true;
        }

        private bool UsesRowVersion
        {
            get
            {
                return UpdateConcurrencyType == ConcurrencyTypeOptions.OptimisticRowVersion;
            }
        }

        /// <summary>
        /// The fields that inserts and updates write: all but the primary key.
        /// </summary>
        private List<string> NonKeyFields
        {
            get
            {
                return AllFieldsList.Where(field => !PrimaryKeyFields.Contains(field)).ToList();
            }
        }

        private void Insert(DbConnection connection, DataRow row)
        {
            if (UsesRowVersion)
            {
                row[RowVersionOrTimestampColumn] = 1;
            }
            List<string> fields = NonKeyFields;
            DbCommand command = connection.CreateCommand();
            command.CommandText = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", TableName,
                string.Join(", ", fields.Select(field => "[" + field + "]")),
                string.Join(", ", fields.Select(field => "@" + field)));
            foreach (string field in fields)
            {
                AddParameter(command, "@" + field, row[field]);
            }
            command.ExecuteNonQuery();
            DbCommand identity = connection.CreateCommand();
            identity.CommandText = "SELECT @@IDENTITY";
            row[PrimaryKeyFields[0]] = identity.ExecuteScalar();
        }

        private void Update(DbConnection connection, DataRow row)
        {
            List<string> fields = NonKeyFields;
            DbCommand command = connection.CreateCommand();
            string where = string.Join(" AND ", PrimaryKeyFields.Select(field => "[" + field + "] = @key_" + field));
            foreach (string field in PrimaryKeyFields)
            {
                AddParameter(command, "@key_" + field, row[field, DataRowVersion.Original]);
            }
            object original = null;
            if (UsesRowVersion)
            {
                original = row[RowVersionOrTimestampColumn, DataRowVersion.Original];
                row[RowVersionOrTimestampColumn] = Convert.ToInt32(original) + 1;
                where += " AND [" + RowVersionOrTimestampColumn + "] = @original_version";
                AddParameter(command, "@original_version", original);
            }
            command.CommandText = string.Format("UPDATE [{0}] SET {1} WHERE {2}", TableName,
                string.Join(", ", fields.Select(field => "[" + field + "] = @" + field)), where);
            foreach (string field in fields)
            {
                AddParameter(command, "@" + field, row[field]);
            }
            if (command.ExecuteNonQuery() == 0)
            {
                if (UsesRowVersion)
                {
                    row[RowVersionOrTimestampColumn] = original;
                }
                throw new DBConcurrencyException("The row was changed or deleted by another user since it was loaded.", null, new DataRow[] { row });
            }
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        #endregion

        #region " Field security "

        /// <summary>
        /// Raises CheckFieldSecurity for the field with a granted permission and returns the permission that a
        /// handler may have denied.
        /// </summary>
        public PermissionInfo GetFieldPermission(string fieldName)
        {
            string permissionKey;
            FieldPermissionKeys.TryGetValue(fieldName, out permissionKey);
            PermissionInfo permission = new PermissionInfo();
            permission.Granted = true;
            CheckFieldSecurityEventArgsBase e = CreateNewFieldSecurityEventArgs(FieldEnums[fieldName], string.Empty, permissionKey, permission);
            OnCheckFieldSecurity(e);
            return e.Permission;
        }

        #endregion

        #region " ICustomTypeDescriptor "

        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(PropertyDescriptors.Values.ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }
}
