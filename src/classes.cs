/*
 * Maps the "classes" table of the elbenix.sdf database (schema dbo, data source key "sqlce") onto
 * a StrataFrame business object. Each typed property reads and writes one column of CurrentRow,
 * and one nested property descriptor per column routes designer and binding access through those
 * same properties. A static constructor fills the field lists, type maps and descriptor dictionary
 * once, and all instances share them through the overridden base properties. Every constructor
 * runs InitializeComponent, which sets the required fields and row-version concurrency, and then
 * AddHandlers. FillAllClasses requests every row with a SQL query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Runtime.Serialization;
using Microsoft.VisualBasic.CompilerServices;
using MicroFour.StrataFrame;
using MicroFour.StrataFrame.Business;
using MicroFour.StrataFrame.Security;
using MicroFour.StrataFrame.Data;

namespace ELBENIX.BOLIB
{
    [Serializable ()]
    public class classes : BusinessLayer
    {

        /// <summary>
        /// Each constructor adds a weak reference to the new instance under a lock on this list, so
        /// the list grows with every construction but does not keep any instance alive.
        /// </summary>
        private static System.Collections.Generic.List<WeakReference> __ENCList = new System.Collections.Generic.List<WeakReference>();
        //Required by Designer
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on the Dispose() path and only if one
            // exists; the base class is disposed in both cases.
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs from every constructor, before AddHandlers. classnum and date are registered as
        /// required fields, and rv is named as the row-version column used for optimistic
        /// concurrency on update.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]private void InitializeComponent()
        {

            this.DataSourceKey = "sqlce";

            RequiredField field;

            field = new RequiredField();
            field.FieldName = "classnum";
            field.FieldType = System.Data.SqlDbType.Int;
            this.RequiredFields.Add(field);
            field = new RequiredField();
            field.FieldName = "date";
            field.FieldType = System.Data.SqlDbType.DateTime;
            this.RequiredFields.Add(field);
            this.RowVersionOrTimestampColumn = "rv";
            this.UpdateConcurrencyType = MicroFour.StrataFrame.Data.ConcurrencyTypeOptions.OptimisticRowVersion;

        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override MicroFour.StrataFrame.Business.RequiredFieldsCollection RequiredFields
        {
            get
            {
                return base.RequiredFields;
            }
            set
            {
                base.RequiredFields = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override IBusinessParentRelationship ParentRelationship
        {
            get
            {
                return base.ParentRelationship;
            }
            set
            {
                base.ParentRelationship = value;
            }

        }

        /// <summary>
        /// Bracketed column list in the same order as CreateTableSchema, AllFieldsList and the
        /// field enum. Adding a column means updating this list together with those, the typed
        /// property, a descriptor and each static dictionary.
        /// </summary>
        protected override string AllFieldNames
        {

            get
            {
                return "[primekey],[classnum],[test],[rv],[date]";
            }

        }

        public override string Database
        {

            get
            {
                return "elbenix.sdf";
            }

        }

        /// <summary>
        /// Returns the shared static array, which holds one entry, primekey; changing its contents
        /// changes it for every instance.
        /// </summary>
        public override string[] PrimaryKeyFields
        {

            get
            {
                return _PrimaryKeyFields;
            }

        }

        public override string TableName
        {

            get
            {
                return "classes";
            }

        }

        public override string TableSchema
        {

            get
            {
                return "dbo";
            }

        }

        /// <summary>
        /// Column names and CLR types match FieldDbTypes: int maps to Int32, string to String and
        /// DateTime to DateTime. test is the only string column.
        /// </summary>
        protected override DataColumn[] CreateTableSchema()
        {

            return new DataColumn[] {
                new DataColumn("primekey", typeof(int)),
                new DataColumn("classnum", typeof(int)),
                new DataColumn("test", typeof(string)),
                new DataColumn("rv", typeof(int)),
                new DataColumn("date", typeof(DateTime))
            };


        }

        /// <summary>
        /// The enum overload limits the field to this table's names; both overloads pass their
        /// arguments unchanged to the base class.
        /// </summary>
        protected void AddBrokenRule(classesFieldNames Field, string ErrorMessage)
        {
            base.AddBrokenRule(Field, ErrorMessage);
        }

        protected void AddBrokenRule(string FieldName, string ErrorMessage)
        {
            base.AddBrokenRule(FieldName, ErrorMessage);
        }

        protected void AddBrokenRuleByKey(classesFieldNames Field, string ErrorMessageKey)
        {
            base.AddBrokenRuleByKey(Field, ErrorMessageKey);
        }

        protected void AddBrokenRuleByKey(string FieldName, string ErrorMessageKey)
        {
            base.AddBrokenRuleByKey(FieldName, ErrorMessageKey);
        }


		#region " Field Composition "
		
		private static List<string> _AllFieldsList;
		private static Dictionary<string, DbType> _FieldDbTypes;
		private static BusinessLayerFieldEnumDictionary _FieldEnums;
		private static Dictionary<string, int> _FieldLengths;
		private static Dictionary<string, int> _FieldNativeDbTypes;
		private static Dictionary<string, string> _FieldPermissionKeys;
		
		/// <summary>
		/// Each of these accessors returns a static collection filled once in the static
		/// constructor, so every instance shares the same objects.
		/// </summary>
		public override List<string> AllFieldsList
		{
			get
			{
				return _AllFieldsList;
			}
		}
		
		public override Dictionary<string, DbType> FieldDbTypes
		{
			get
			{
				return _FieldDbTypes;
			}
		}
		
		public override BusinessLayerFieldEnumDictionary FieldEnums
		{
			get
			{
				return _FieldEnums;
			}
		}
		
		public override Dictionary<string, int> FieldLengths
		{
			get
			{
				return _FieldLengths;
			}
		}
		
		public override Dictionary<string, int> FieldNativeDbTypes
		{
			get
			{
				return _FieldNativeDbTypes;
			}
		}
		
		public override Dictionary<string, string> FieldPermissionKeys
		{
			get
			{
				return _FieldPermissionKeys;
			}
		}
		
		#endregion

		#region " Business Fields "
			
		[Description("primekey")]
		[Browsable(false)] //This property is only used internally and should not be displayed by a form or the properties editor.
		[MicroFour.StrataFrame.UI.Windows.Forms.BusinessFieldDisplayInEditor()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int primekey
		{
			get
			{
				// Reads the column from CurrentRow and converts it with the Visual Basic
				// Conversions helpers; the other field properties follow the same pattern with
				// their own conversion.
				return Conversions.ToInteger(this.CurrentRow["primekey"]);
			}
			set
			{
				this.CurrentRow["primekey"] = value;
			}
		}
			
		[Description("classnum")]
		[Browsable(false)] //This property is only used internally and should not be displayed by a form or the properties editor.
		[MicroFour.StrataFrame.UI.Windows.Forms.BusinessFieldDisplayInEditor()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int classnum
		{
			get
			{
				return Conversions.ToInteger(this.CurrentRow["classnum"]);
			}
			set
			{
				this.CurrentRow["classnum"] = value;
			}
		}
			
		[Description("test")]
		[Browsable(false)] //This property is only used internally and should not be displayed by a form or the properties editor.
		[MicroFour.StrataFrame.UI.Windows.Forms.BusinessFieldDisplayInEditor()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string test
		{
			get
			{
				return Conversions.ToString(this.CurrentRow["test"]);
			}
			set
			{
				this.CurrentRow["test"] = value;
			}
		}
		
		[Description("rv")]
		[Browsable(false)] //This property is only used internally and should not be displayed by a form or the properties editor.
		[MicroFour.StrataFrame.UI.Windows.Forms.BusinessFieldDisplayInEditor()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int rv
		{
			get
			{
				return Conversions.ToInteger(this.CurrentRow["rv"]);
			}
			set
			{
				this.CurrentRow["rv"] = value;
			}
		}
			
		[Description("date")]
		[Browsable(false)] //This property is only used internally and should not be displayed by a form or the properties editor.
		[MicroFour.StrataFrame.UI.Windows.Forms.BusinessFieldDisplayInEditor()]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime date
		{
			get
			{
				return Conversions.ToDate(this.CurrentRow["date"]);
			}
			set
			{
				this.CurrentRow["date"] = value;
			}
		}
		
	    /// <summary>
	    /// Members follow the column order. CUSTOM_FIELD has no column or property and is
	    /// registered in FieldEnums as its sixth entry.
	    /// </summary>
	    public enum classesFieldNames
		{
			
			primekey,
			classnum,
			test,
			rv,
			date,
			CUSTOM_FIELD
			
		}
		
		public override Type GetFieldEnumType()
		{
			return typeof(classesFieldNames);
		}
		
		/// <summary>
		/// Builds args typed with classesFieldNames; OnCheckFieldSecurity casts to this same type,
		/// so the two must change together.
		/// </summary>
		protected override CheckFieldSecurityEventArgsBase CreateNewFieldSecurityEventArgs(Enum Field, string CustomField, string PermissionKey, PermissionInfo Perm)
		{
			return new CheckFieldSecurityEventArgs<classesFieldNames>(Field, CustomField, PermissionKey, Perm);
		}
		
		public delegate void CheckFieldSecurityEventHandler(object sender, CheckFieldSecurityEventArgs<classesFieldNames> e);
		private CheckFieldSecurityEventHandler CheckFieldSecurityEvent;
		
		/// <summary>
		/// Add and remove are synchronized on the instance, so concurrent subscribers cannot
		/// overwrite each other's Delegate.Combine or Remove result.
		/// </summary>
		public event CheckFieldSecurityEventHandler CheckFieldSecurity
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			[System.Diagnostics.DebuggerNonUserCode()]add
			{
				CheckFieldSecurityEvent = (CheckFieldSecurityEventHandler)System.Delegate.Combine(CheckFieldSecurityEvent, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			[System.Diagnostics.DebuggerNonUserCode()]remove
			{
				CheckFieldSecurityEvent = (CheckFieldSecurityEventHandler)System.Delegate.Remove(CheckFieldSecurityEvent, value);
			}
		}
		
		protected override void OnCheckFieldSecurity(CheckFieldSecurityEventArgsBase e)
		{
			// Copying the delegate first means that if another thread removes a handler between
			// the null check and the call, the invocation still has a non-null delegate.
			CheckFieldSecurityEventHandler ev = CheckFieldSecurityEvent;
			if (ev != null)
			{
				ev(this, (CheckFieldSecurityEventArgs<classesFieldNames>)e);
			}
		}
		#endregion
			
		#region " Designer Support System.ComponentModel.PropertyDescriptors "
		
		/// <summary>
		/// Static field initializers run before the static constructor body, so this array,
		/// _ComponentType and _AreCustomDescriptorsEvaluated are already set when that body runs.
		/// </summary>
		private static string[] _PrimaryKeyFields = new string[] {"primekey"} ;
		
		static classes()
		{
			// Created with capacity 10 but receives one descriptor per column, five in all, keyed
			// by column name.
			_PropertyDescriptors = new PropertyDescriptorDictionary(10);
			_PropertyDescriptors.Add("primekey", new Field_primekey_Descriptor());
			_PropertyDescriptors.Add("classnum", new Field_classnum_Descriptor());
			_PropertyDescriptors.Add("test", new Field_test_Descriptor());
			_PropertyDescriptors.Add("rv", new Field_rv_Descriptor());
			_PropertyDescriptors.Add("date", new Field_date_Descriptor());

			_AllFieldsList = new List<string>(5);
			_AllFieldsList.Add("primekey");
			_AllFieldsList.Add("classnum");
			_AllFieldsList.Add("test");
			_AllFieldsList.Add("rv");
			_AllFieldsList.Add("date");
			
			_FieldDbTypes = new Dictionary<string, DbType>(5);
			_FieldDbTypes.Add("primekey", DbType.Int32);
			_FieldDbTypes.Add("classnum", DbType.Int32);
			_FieldDbTypes.Add("test", DbType.String);
			_FieldDbTypes.Add("rv", DbType.Int32);
			_FieldDbTypes.Add("date", DbType.DateTime);
			
			_FieldEnums = new BusinessLayerFieldEnumDictionary(6);
			_FieldEnums.Add("primekey", classesFieldNames.primekey);
			_FieldEnums.Add("classnum", classesFieldNames.classnum);
			_FieldEnums.Add("test", classesFieldNames.test);
			_FieldEnums.Add("rv", classesFieldNames.rv);
			_FieldEnums.Add("date", classesFieldNames.date);
			_FieldEnums.Add("CUSTOM_FIELD", classesFieldNames.CUSTOM_FIELD);
			
			// Only test has a length, 100; the 0 entries belong to the non-string columns.
			_FieldLengths = new Dictionary<string, int>(5);
			_FieldLengths.Add("primekey", 0);
			_FieldLengths.Add("classnum", 0);
			_FieldLengths.Add("test", 100);
			_FieldLengths.Add("rv", 0);
			_FieldLengths.Add("date", 0);
			
			// Native types are OleDbType values cast to int: Integer for the three int columns,
			// VarWChar for test and DBTimeStamp for date.
			_FieldNativeDbTypes = new Dictionary<string, int>(5);
			_FieldNativeDbTypes.Add("primekey", (int)OleDbType.Integer);
			_FieldNativeDbTypes.Add("classnum", (int)OleDbType.Integer);
			_FieldNativeDbTypes.Add("test", (int)OleDbType.VarWChar);
			_FieldNativeDbTypes.Add("rv", (int)OleDbType.Integer);
			_FieldNativeDbTypes.Add("date", (int)OleDbType.DBTimeStamp);
			
			// Nothing is added here, so this map gives no field a permission key.
			_FieldPermissionKeys = new Dictionary<string, string>(5);
		}
		
		private static bool _AreCustomDescriptorsEvaluated = false;
		
		/// <summary>
		/// Reading this property both reports and sets the flag. The first read in the process
		/// returns false and every later read returns true, across all instances, because the flag
		/// is static.
		/// </summary>
		protected override bool AreCustomDescriptorsEvaluated
		{
			
			get
			{
				bool wasEvaluated = _AreCustomDescriptorsEvaluated;
				_AreCustomDescriptorsEvaluated = true;
				return wasEvaluated;
			}
			
		}
			
		private static PropertyDescriptorDictionary _PropertyDescriptors;

		protected override PropertyDescriptorDictionary PropertyDescriptors
		{
			get
			{
				return _PropertyDescriptors;
			}
		}
		
		private static Type _ComponentType = typeof(classes);
		/// <summary>
		/// Each descriptor casts the component to classes and goes through the typed property, so
		/// the value comes from that instance's CurrentRow; an object of any other type fails the
		/// cast.
		/// </summary>
		private class Field_primekey_Descriptor : FieldPropertyDescriptor
		{
			private Type _PropertyType;
			public Field_primekey_Descriptor() : base("primekey")
			{
				this._PropertyType = typeof(int);
			}
			
			public override object GetValue(object component)
			{
				return ((classes) (component)).primekey;
			}
			/// <summary>
			/// Converts the incoming object first, so the string "42" is stored as the integer 42;
			/// a value Conversions cannot turn into an integer throws before the row changes.
			/// </summary>
			public override void SetValue(object component, object Value)
			{
				((classes) (component)).primekey = Conversions.ToInteger(Value);
			}
			
			public override Type PropertyType
			{
				get
				{
					return this._PropertyType;
				}
			}
			
			/// <summary>
			/// All five descriptors return the same static _ComponentType, typeof(classes).
			/// </summary>
			public override Type ComponentType
			{
				get
				{
					return _ComponentType;
				}
			}
		}
		
		private class Field_classnum_Descriptor : FieldPropertyDescriptor
		{
			private Type _PropertyType;
			public Field_classnum_Descriptor() : base("classnum")
			{
				this._PropertyType = typeof(int);
			}
			
			public override object GetValue(object component)
			{
				return ((classes) (component)).classnum;
			}
			public override void SetValue(object component, object Value)
			{
				((classes) (component)).classnum = Conversions.ToInteger(Value);
			}
			
			public override Type PropertyType
			{
				get
				{
					return this._PropertyType;
				}
			}
			
			public override Type ComponentType
			{
				get
				{
					return _ComponentType;
				}
			}
		}
		
		private class Field_test_Descriptor : FieldPropertyDescriptor
		{
			private Type _PropertyType;
			public Field_test_Descriptor() : base("test")
			{
				this._PropertyType = typeof(string);
			}
			
			public override object GetValue(object component)
			{
				return ((classes) (component)).test;
			}
			/// <summary>
			/// Conversions.ToString turns the incoming value into text before it reaches the test
			/// column; for example, 7 becomes "7".
			/// </summary>
			public override void SetValue(object component, object Value)
			{
				((classes) (component)).test = Conversions.ToString(Value);
			}
			
			public override Type PropertyType
			{
				get
				{
					return this._PropertyType;
				}
			}
			
			public override Type ComponentType
			{
				get
				{
					return _ComponentType;
				}
			}
		}
		
		private class Field_rv_Descriptor : FieldPropertyDescriptor
		{
			private Type _PropertyType;
			public Field_rv_Descriptor() : base("rv")
			{
				this._PropertyType = typeof(int);
			}
			
			public override object GetValue(object component)
			{
				return ((classes) (component)).rv;
			}
			public override void SetValue(object component, object Value)
			{
				((classes) (component)).rv = Conversions.ToInteger(Value);
			}
			
			public override Type PropertyType
			{
				get
				{
					return this._PropertyType;
				}
			}
			
			public override Type ComponentType
			{
				get
				{
					return _ComponentType;
				}
			}
		}
		
		private class Field_date_Descriptor : FieldPropertyDescriptor
		{
			private Type _PropertyType;
			public Field_date_Descriptor() : base("date")
			{
				this._PropertyType = typeof(DateTime);
			}
			
			public override object GetValue(object component)
			{
				return ((classes) (component)).date;
			}
			/// <summary>
			/// Conversions.ToDate accepts a DateTime or text it can parse as a date; any other
			/// value throws before the row changes.
			/// </summary>
			public override void SetValue(object component, object Value)
			{
				((classes) (component)).date = Conversions.ToDate(Value);
			}
			
			public override Type PropertyType
			{
				get
				{
					return this._PropertyType;
				}
			}
			
			public override Type ComponentType
			{
				get
				{
					return _ComponentType;
				}
			}
		}

		#endregion
		
		/// <summary>
		/// The steps run in this order: record the weak reference, set up the fields in
		/// InitializeComponent, then attach the rule and default-value handlers.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public classes() : base()
		{
			//BEGIN WIZARD GENERATED CODE
			lock (__ENCList) {
				__ENCList.Add(new WeakReference(this));
			}
			//END WIZARD GENERATED CODE
			//This call is required by the Component Designer.
			InitializeComponent();
			this.AddHandlers();

		}

		/// <summary>
		/// Adds the instance to the given container before initializing it; a null Container throws
		/// at Container.Add.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public classes(IContainer Container) : base()
		{
			//BEGIN WIZARD GENERATED CODE
			lock (__ENCList) {
				__ENCList.Add(new WeakReference(this));
			}
			//END WIZARD GENERATED CODE
			Container.Add(this);
			//This call is required by the Component Designer.
			InitializeComponent();
			this.AddHandlers();

		}

		/// <summary>
		/// Used for deserialization. It passes info and context to the base constructor, then runs
		/// the same initialization and handler wiring as the other constructors.
		/// </summary>
		protected classes(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			lock (__ENCList) {
				__ENCList.Add(new WeakReference(this));
			}
			//This call is required by the Component Designer.
			InitializeComponent();
			this.AddHandlers();

		}

		/// <summary>
		/// Called once from each constructor; calling it again would attach each handler a second
		/// time.
		/// </summary>
		private void AddHandlers()
		{
			this.CheckRulesOnCurrentRow += new BusinessLayer.CheckRulesOnCurrentRowEventHandler(this.classes_CheckRulesOnCurrentRow);
			this.SetDefaultValues += new BusinessLayer.SetDefaultValuesEventHandler(this.classes_SetDefaultValues);
		}
		
		/// <summary>
		/// Hands the command to the base FillDataTable. The query has no WHERE clause, so every row
		/// of Classes is requested.
		/// </summary>
		public void FillAllClasses()
		{
			System.Data.SqlServerCe.SqlCeCommand command = new System.Data.SqlServerCe.SqlCeCommand();
			command.CommandText = "SELECT * FROM Classes";
			FillDataTable(command);
		}
		
		/// <summary>
		/// Attached to CheckRulesOnCurrentRow in AddHandlers; its empty body adds no broken rules.
		/// </summary>
		private void classes_CheckRulesOnCurrentRow(CheckRulesEventArgs e)
		{
		}
		
		/// <summary>
		/// Attached to SetDefaultValues in AddHandlers; its empty body assigns no default values.
		/// </summary>
		private void classes_SetDefaultValues()
		{
		}

	}

}
