// Stand-in for the StrataFrame business-object framework, which cannot be had here: the plain types that
// src/classes.cs names, written from their callers. BusinessLayer itself is in BusinessLayer.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using MicroFour.StrataFrame.Security;

namespace MicroFour.StrataFrame
{
    public class PropertyDescriptorDictionary : Dictionary<string, PropertyDescriptor>
    {
        public PropertyDescriptorDictionary(int capacity) : base(capacity)
        {
        }
    }
}

namespace MicroFour.StrataFrame.Business
{
    public class RequiredField
    {
        public string FieldName { get; set; }
        public SqlDbType FieldType { get; set; }
    }

    public class RequiredFieldsCollection : Collection<RequiredField>
    {
    }

    public interface IBusinessParentRelationship
    {
    }

    public class BusinessLayerFieldEnumDictionary : Dictionary<string, Enum>
    {
        public BusinessLayerFieldEnumDictionary(int capacity) : base(capacity)
        {
        }
    }

    /// <summary>
    /// A bindable field of a business object: its subclass reads and writes the value, and it is never read-only.
    /// </summary>
    public abstract class FieldPropertyDescriptor : PropertyDescriptor
    {
        protected FieldPropertyDescriptor(string name) : base(name, null)
        {
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    public class CheckRulesEventArgs : EventArgs
    {
    }
}

namespace MicroFour.StrataFrame.Security
{
    public class PermissionInfo
    {
        public bool Granted { get; set; }
    }

    public class CheckFieldSecurityEventArgsBase : EventArgs
    {
        public CheckFieldSecurityEventArgsBase(Enum field, string customField, string permissionKey, PermissionInfo permission)
        {
            Field = field;
            CustomField = customField;
            PermissionKey = permissionKey;
            Permission = permission;
        }

        public Enum Field { get; private set; }
        public string CustomField { get; private set; }
        public string PermissionKey { get; private set; }
        public PermissionInfo Permission { get; set; }
    }

    public class CheckFieldSecurityEventArgs<T> : CheckFieldSecurityEventArgsBase
    {
        public CheckFieldSecurityEventArgs(Enum field, string customField, string permissionKey, PermissionInfo permission)
            : base(field, customField, permissionKey, permission)
        {
        }

        public new T Field
        {
            get
            {
                return (T)(object)base.Field;
            }
        }
    }
}

namespace MicroFour.StrataFrame.Data
{
    public enum ConcurrencyTypeOptions
    {
        None,
        OptimisticRowVersion
    }

    /// <summary>
    /// The connections that business objects reach by their DataSourceKey; the program registers them.
    /// </summary>
    public static class DataSources
    {
        private static readonly Dictionary<string, DbConnection> _Connections = new Dictionary<string, DbConnection>();

        public static void Add(string key, DbConnection connection)
        {
            _Connections[key] = connection;
        }

        public static DbConnection Get(string key)
        {
            return _Connections[key];
        }
    }
}

namespace MicroFour.StrataFrame.UI.Windows.Forms
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BusinessFieldDisplayInEditorAttribute : Attribute
    {
    }
}
