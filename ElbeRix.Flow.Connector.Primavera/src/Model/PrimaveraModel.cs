/*
 * Maps three database tables to LINQ to SQL entity classes whose objects report every edit through
 * the INotifyPropertyChanging and INotifyPropertyChanged events. Each column setter ignores writes
 * of an equal value; otherwise it raises PropertyChanging, stores the field, and then raises
 * PropertyChanged with the property name. ACTVTYPE and TASKACTV are linked both ways. ACTVTYPE
 * holds EntitySet collections whose attach and detach callbacks set the child's back-reference,
 * and the TASKACTV reference setters move the object between parent collections and copy the
 * parent's key. Once a reference is loaded or assigned, writing the matching key column directly
 * throws, so the key then changes only through the reference. ACTVCODEX stands alone, with no
 * association properties.
 */
namespace ElbeRix.Flow.Connector.Primavera.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Row of dbo.ACTVTYPE keyed by actv_code_type_id. It is the parent of ACTVCODE and TASKACTV
	/// rows through that key, and an optional child of PROJECT through the nullable proj_id.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ACTVTYPE")]
	public class ACTVTYPE : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance with an empty property name is passed on every PropertyChanging
		/// event. Listeners therefore learn only that this entity is about to change, not which
		/// property, and no new args object is allocated per write.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _actv_code_type_id;
		
		private int _actv_short_len;
		
		private int _seq_num;
		
		private string _actv_code_type;
		
		private string _actv_code_type_scope;
		
		/// <summary>
		/// Nullable because the type may belong to no project; clearing the PROJECT reference
		/// writes null here rather than a number.
		/// </summary>
		private System.Nullable<int> _proj_id;
		
		private string _super_flag;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;
		
		/// <summary>
		/// The collection of child codes; the constructor creates it with callbacks, so it is never
		/// null on a constructed object.
		/// </summary>
		private EntitySet<ACTVCODE> _ACTVCODEs;
		
		private EntitySet<TASKACTV> _TASKACTVs;
		
		/// <summary>
		/// Starts as the default struct, so HasLoadedOrAssignedValue is false until the reference
		/// is loaded or assigned; until then proj_id may be written directly.
		/// </summary>
		private EntityRef<PROJECT> _PROJECT;
		
		public ACTVTYPE()
		{
			// The callbacks run when an entity is added to or removed from these sets, and they
			// point the child's ACTVTYPE reference at or away from this object. Both sides of the
			// link therefore stay consistent whichever side the caller edits.
			this._ACTVCODEs = new EntitySet<ACTVCODE>(new Action<ACTVCODE>(this.attach_ACTVCODEs), new Action<ACTVCODE>(this.detach_ACTVCODEs));
			this._TASKACTVs = new EntitySet<TASKACTV>(new Action<TASKACTV>(this.attach_TASKACTVs), new Action<TASKACTV>(this.detach_TASKACTVs));
			this._PROJECT = default(EntityRef<PROJECT>);
		}
		
		/// <summary>
		/// Primary key. Its setter has no foreign-key guard, but the child rows match on this
		/// value, so changing it on a tracked object alters which rows the associations below
		/// select.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_type_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int actv_code_type_id
		{
			get
			{
				return this._actv_code_type_id;
			}
			set
			{
				// Equal values skip both events, so reassigning the current value is not seen as a
				// change.
				if ((this._actv_code_type_id != value))
				{
					this.SendPropertyChanging();
					this._actv_code_type_id = value;
					this.SendPropertyChanged("actv_code_type_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_short_len", DbType="Int NOT NULL")]
		public int actv_short_len
		{
			get
			{
				return this._actv_short_len;
			}
			set
			{
				if ((this._actv_short_len != value))
				{
					this.SendPropertyChanging();
					this._actv_short_len = value;
					this.SendPropertyChanged("actv_short_len");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_seq_num", DbType="Int NOT NULL")]
		public int seq_num
		{
			get
			{
				return this._seq_num;
			}
			set
			{
				if ((this._seq_num != value))
				{
					this.SendPropertyChanging();
					this._seq_num = value;
					this.SendPropertyChanged("seq_num");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_type", DbType="VarChar(40) NOT NULL", CanBeNull=false)]
		public string actv_code_type
		{
			get
			{
				return this._actv_code_type;
			}
			set
			{
				if ((this._actv_code_type != value))
				{
					this.SendPropertyChanging();
					this._actv_code_type = value;
					this.SendPropertyChanged("actv_code_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_type_scope", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string actv_code_type_scope
		{
			get
			{
				return this._actv_code_type_scope;
			}
			set
			{
				if ((this._actv_code_type_scope != value))
				{
					this.SendPropertyChanging();
					this._actv_code_type_scope = value;
					this.SendPropertyChanged("actv_code_type_scope");
				}
			}
		}
		
		/// <summary>
		/// A nullable comparison treats null and null as equal, and null and 5 as different, so
		/// only a real change runs the guard and events below.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_id", DbType="Int")]
		public System.Nullable<int> proj_id
		{
			get
			{
				return this._proj_id;
			}
			set
			{
				if ((this._proj_id != value))
				{
					// After the PROJECT reference holds a value, the key must follow that entity,
					// and a direct write would let the two disagree. For example, after PROJECT is
					// set to a project with proj_id 7, assigning proj_id = 8 throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._PROJECT.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._proj_id = value;
					this.SendPropertyChanged("proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_super_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string super_flag
		{
			get
			{
				return this._super_flag;
			}
			set
			{
				if ((this._super_flag != value))
				{
					this.SendPropertyChanging();
					this._super_flag = value;
					this.SendPropertyChanged("super_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_update_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> update_date
		{
			get
			{
				return this._update_date;
			}
			set
			{
				if ((this._update_date != value))
				{
					this.SendPropertyChanging();
					this._update_date = value;
					this.SendPropertyChanged("update_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_update_user", DbType="VarChar(255)")]
		public string update_user
		{
			get
			{
				return this._update_user;
			}
			set
			{
				if ((this._update_user != value))
				{
					this.SendPropertyChanging();
					this._update_user = value;
					this.SendPropertyChanged("update_user");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> create_date
		{
			get
			{
				return this._create_date;
			}
			set
			{
				if ((this._create_date != value))
				{
					this.SendPropertyChanging();
					this._create_date = value;
					this.SendPropertyChanged("create_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_user", DbType="VarChar(255)")]
		public string create_user
		{
			get
			{
				return this._create_user;
			}
			set
			{
				if ((this._create_user != value))
				{
					this.SendPropertyChanging();
					this._create_user = value;
					this.SendPropertyChanged("create_user");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_delete_session_id", DbType="Int")]
		public System.Nullable<int> delete_session_id
		{
			get
			{
				return this._delete_session_id;
			}
			set
			{
				if ((this._delete_session_id != value))
				{
					this.SendPropertyChanging();
					this._delete_session_id = value;
					this.SendPropertyChanged("delete_session_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_delete_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> delete_date
		{
			get
			{
				return this._delete_date;
			}
			set
			{
				if ((this._delete_date != value))
				{
					this.SendPropertyChanging();
					this._delete_date = value;
					this.SendPropertyChanged("delete_date");
				}
			}
		}
		
		/// <summary>
		/// Codes whose actv_code_type_id equals this type's actv_code_type_id; this side holds the
		/// primary key, not the foreign key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVTYPE_ACTVCODE", Storage="_ACTVCODEs", ThisKey="actv_code_type_id", OtherKey="actv_code_type_id")]
		public EntitySet<ACTVCODE> ACTVCODEs
		{
			get
			{
				return this._ACTVCODEs;
			}
			set
			{
				// Assign fills the existing set instead of replacing the field, so the callbacks
				// wired in the constructor stay attached to the collection.
				this._ACTVCODEs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVTYPE_TASKACTV", Storage="_TASKACTVs", ThisKey="actv_code_type_id", OtherKey="actv_code_type_id")]
		public EntitySet<TASKACTV> TASKACTVs
		{
			get
			{
				return this._TASKACTVs;
			}
			set
			{
				this._TASKACTVs.Assign(value);
			}
		}
		
		/// <summary>
		/// Foreign-key side of the PROJECT link: proj_id on this row matches proj_id on the
		/// project.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_ACTVTYPE", Storage="_PROJECT", ThisKey="proj_id", OtherKey="proj_id", IsForeignKey=true)]
		public PROJECT PROJECT
		{
			get
			{
				return this._PROJECT.Entity;
			}
			set
			{
				PROJECT previousValue = this._PROJECT.Entity;
				// Proceeds when the entity differs, or when the reference has never been loaded or
				// assigned, so a first assignment goes through even if the value equals the
				// current null.
				if (((previousValue != value) 
							|| (this._PROJECT.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before removing this object from the old
						// parent's collection. If that removal calls back into this setter with
						// null, the nested call finds nothing to change and returns instead of
						// recursing.
						this._PROJECT.Entity = null;
						previousValue.ACTVTYPEs.Remove(this);
					}
					this._PROJECT.Entity = value;
					if ((value != null))
					{
						// The key is copied from the new project straight into the field,
						// bypassing the proj_id setter, whose guard would throw now that the
						// reference is assigned.
						value.ACTVTYPEs.Add(this);
						this._proj_id = value.proj_id;
					}
					else
					{
						// Clearing the reference makes proj_id null, so the row no longer points
						// at any project.
						this._proj_id = default(Nullable<int>);
					}
					this.SendPropertyChanged("PROJECT");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called before each field write. When nobody subscribes, the event is null and the call
		/// does nothing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Unlike the changing event, this one carries the property name, with a new args object
		/// for each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a code is added to ACTVCODEs. It raises this parent's changing event, then
		/// points the code's ACTVTYPE reference at this type.
		/// </summary>
		private void attach_ACTVCODEs(ACTVCODE entity)
		{
			this.SendPropertyChanging();
			entity.ACTVTYPE = this;
		}
		
		/// <summary>
		/// Runs when a code is removed from ACTVCODEs, setting its back-reference to null.
		/// </summary>
		private void detach_ACTVCODEs(ACTVCODE entity)
		{
			this.SendPropertyChanging();
			entity.ACTVTYPE = null;
		}
		
		/// <summary>
		/// Runs when a TASKACTV is added to TASKACTVs. The child's ACTVTYPE setter stores this
		/// object and copies actv_code_type_id; its own Add call back into this set then finds the
		/// reference already equal and does nothing more.
		/// </summary>
		private void attach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.ACTVTYPE = this;
		}
		
		/// <summary>
		/// Setting the child's reference to null resets its actv_code_type_id to 0, because that
		/// key is a non-nullable int on TASKACTV.
		/// </summary>
		private void detach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.ACTVTYPE = null;
		}
	}
	
	/// <summary>
	/// Row of dbo.ACTVCODEX keyed by actv_code_id. It has no EntityRef or EntitySet fields, so none
	/// of its setters throw for foreign keys, and projectobjectid is a plain column linked to
	/// nothing.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ACTVCODEX")]
	public class ACTVCODEX : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _actv_code_id;
		
		private string _codetypename;
		
		private string _issecurecode;
		
		private System.Nullable<int> _projectobjectid;
		
		private string _codetypescope;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private System.Nullable<System.DateTime> _update_date;
		
		/// <summary>
		/// Nothing to wire up, because the class has no associations.
		/// </summary>
		public ACTVCODEX()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int actv_code_id
		{
			get
			{
				return this._actv_code_id;
			}
			set
			{
				// Same equal-value check as the other entities, so an unchanged key raises no
				// events.
				if ((this._actv_code_id != value))
				{
					this.SendPropertyChanging();
					this._actv_code_id = value;
					this.SendPropertyChanged("actv_code_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_codetypename", DbType="VarChar(255)")]
		public string codetypename
		{
			get
			{
				return this._codetypename;
			}
			set
			{
				if ((this._codetypename != value))
				{
					this.SendPropertyChanging();
					this._codetypename = value;
					this.SendPropertyChanged("codetypename");
				}
			}
		}
		
		/// <summary>
		/// Stored as a one-character string; the setter checks only equality and accepts any value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_issecurecode", DbType="VarChar(1)")]
		public string issecurecode
		{
			get
			{
				return this._issecurecode;
			}
			set
			{
				if ((this._issecurecode != value))
				{
					this.SendPropertyChanging();
					this._issecurecode = value;
					this.SendPropertyChanged("issecurecode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_projectobjectid", DbType="Int")]
		public System.Nullable<int> projectobjectid
		{
			get
			{
				return this._projectobjectid;
			}
			set
			{
				if ((this._projectobjectid != value))
				{
					this.SendPropertyChanging();
					this._projectobjectid = value;
					this.SendPropertyChanged("projectobjectid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_codetypescope", DbType="VarChar(24)")]
		public string codetypescope
		{
			get
			{
				return this._codetypescope;
			}
			set
			{
				if ((this._codetypescope != value))
				{
					this.SendPropertyChanging();
					this._codetypescope = value;
					this.SendPropertyChanged("codetypescope");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> create_date
		{
			get
			{
				return this._create_date;
			}
			set
			{
				if ((this._create_date != value))
				{
					this.SendPropertyChanging();
					this._create_date = value;
					this.SendPropertyChanged("create_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_update_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> update_date
		{
			get
			{
				return this._update_date;
			}
			set
			{
				if ((this._update_date != value))
				{
					this.SendPropertyChanging();
					this._update_date = value;
					this.SendPropertyChanged("update_date");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Same notification pattern as ACTVTYPE: a shared, nameless args object before the write.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Row of dbo.TASKACTV with a composite primary key of task_id and actv_code_type_id. Each of
	/// its four int keys is also a foreign key backed by an EntityRef to TASK, ACTVTYPE, ACTVCODE
	/// or PROJECT.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TASKACTV")]
	public class TASKACTV : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _task_id;
		
		private int _actv_code_type_id;
		
		private int _actv_code_id;
		
		private int _proj_id;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;
		
		private EntityRef<ACTVCODE> _ACTVCODE;
		
		private EntityRef<ACTVTYPE> _ACTVTYPE;
		
		private EntityRef<TASK> _TASK;
		
		private EntityRef<PROJECT> _PROJECT;
		
		/// <summary>
		/// All four references start unloaded, so the int keys can be written freely until the
		/// matching reference is loaded or assigned.
		/// </summary>
		public TASKACTV()
		{
			this._ACTVCODE = default(EntityRef<ACTVCODE>);
			this._ACTVTYPE = default(EntityRef<ACTVTYPE>);
			this._TASK = default(EntityRef<TASK>);
			this._PROJECT = default(EntityRef<PROJECT>);
		}
		
		/// <summary>
		/// Half of the composite key and also the foreign key to TASK, so it takes the same guard
		/// as the other foreign keys.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int task_id
		{
			get
			{
				return this._task_id;
			}
			set
			{
				if ((this._task_id != value))
				{
					// Throws once TASK is set, because the key must then come from that entity
					// through the TASK setter.
					if (this._TASK.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._task_id = value;
					this.SendPropertyChanged("task_id");
				}
			}
		}
		
		/// <summary>
		/// Other half of the composite key, also matching ACTVTYPE.actv_code_type_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_type_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int actv_code_type_id
		{
			get
			{
				return this._actv_code_type_id;
			}
			set
			{
				if ((this._actv_code_type_id != value))
				{
					if (this._ACTVTYPE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._actv_code_type_id = value;
					this.SendPropertyChanged("actv_code_type_id");
				}
			}
		}
		
		/// <summary>
		/// Not part of the primary key, but a foreign key to ACTVCODE.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_id", DbType="Int NOT NULL")]
		public int actv_code_id
		{
			get
			{
				return this._actv_code_id;
			}
			set
			{
				if ((this._actv_code_id != value))
				{
					if (this._ACTVCODE.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._actv_code_id = value;
					this.SendPropertyChanged("actv_code_id");
				}
			}
		}
		
		/// <summary>
		/// A non-nullable int here, unlike ACTVTYPE.proj_id, so clearing PROJECT writes 0 rather
		/// than null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_id", DbType="Int NOT NULL")]
		public int proj_id
		{
			get
			{
				return this._proj_id;
			}
			set
			{
				if ((this._proj_id != value))
				{
					if (this._PROJECT.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._proj_id = value;
					this.SendPropertyChanged("proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_update_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> update_date
		{
			get
			{
				return this._update_date;
			}
			set
			{
				if ((this._update_date != value))
				{
					this.SendPropertyChanging();
					this._update_date = value;
					this.SendPropertyChanged("update_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_update_user", DbType="VarChar(255)")]
		public string update_user
		{
			get
			{
				return this._update_user;
			}
			set
			{
				if ((this._update_user != value))
				{
					this.SendPropertyChanging();
					this._update_user = value;
					this.SendPropertyChanged("update_user");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> create_date
		{
			get
			{
				return this._create_date;
			}
			set
			{
				if ((this._create_date != value))
				{
					this.SendPropertyChanging();
					this._create_date = value;
					this.SendPropertyChanged("create_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_create_user", DbType="VarChar(255)")]
		public string create_user
		{
			get
			{
				return this._create_user;
			}
			set
			{
				if ((this._create_user != value))
				{
					this.SendPropertyChanging();
					this._create_user = value;
					this.SendPropertyChanged("create_user");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_delete_session_id", DbType="Int")]
		public System.Nullable<int> delete_session_id
		{
			get
			{
				return this._delete_session_id;
			}
			set
			{
				if ((this._delete_session_id != value))
				{
					this.SendPropertyChanging();
					this._delete_session_id = value;
					this.SendPropertyChanged("delete_session_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_delete_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> delete_date
		{
			get
			{
				return this._delete_date;
			}
			set
			{
				if ((this._delete_date != value))
				{
					this.SendPropertyChanging();
					this._delete_date = value;
					this.SendPropertyChanged("delete_date");
				}
			}
		}
		
		/// <summary>
		/// Foreign-key side of ACTVCODE_TASKACTV: actv_code_id here matches the code's
		/// actv_code_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVCODE_TASKACTV", Storage="_ACTVCODE", ThisKey="actv_code_id", OtherKey="actv_code_id", IsForeignKey=true)]
		public ACTVCODE ACTVCODE
		{
			get
			{
				return this._ACTVCODE.Entity;
			}
			set
			{
				ACTVCODE previousValue = this._ACTVCODE.Entity;
				// A first assignment always proceeds, even when it equals the current null,
				// because the reference was never loaded or assigned.
				if (((previousValue != value) 
							|| (this._ACTVCODE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ACTVCODE.Entity = null;
						// The reference is already null when the old code's collection is told to
						// remove this object, so a callback into this setter returns without
						// change.
						previousValue.TASKACTVs.Remove(this);
					}
					this._ACTVCODE.Entity = value;
					if ((value != null))
					{
						value.TASKACTVs.Add(this);
						this._actv_code_id = value.actv_code_id;
					}
					else
					{
						// Because the key is a non-nullable int, clearing the reference sets
						// actv_code_id to 0 instead of null.
						this._actv_code_id = default(int);
					}
					this.SendPropertyChanged("ACTVCODE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVTYPE_TASKACTV", Storage="_ACTVTYPE", ThisKey="actv_code_type_id", OtherKey="actv_code_type_id", IsForeignKey=true)]
		public ACTVTYPE ACTVTYPE
		{
			get
			{
				return this._ACTVTYPE.Entity;
			}
			set
			{
				ACTVTYPE previousValue = this._ACTVTYPE.Entity;
				// Example: with no type yet, setting ACTVTYPE to t stores t, and t.TASKACTVs.Add
				// runs t's attach callback. That callback sets ACTVTYPE to t again, which matches
				// and returns, and then the key is copied.
				if (((previousValue != value) 
							|| (this._ACTVTYPE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ACTVTYPE.Entity = null;
						previousValue.TASKACTVs.Remove(this);
					}
					this._ACTVTYPE.Entity = value;
					if ((value != null))
					{
						value.TASKACTVs.Add(this);
						// If t.actv_code_type_id is 12, this field becomes 12 directly, since the
						// property setter would throw with the reference now assigned.
						this._actv_code_type_id = value.actv_code_type_id;
					}
					else
					{
						// Clearing the type makes actv_code_type_id 0, which also changes half of
						// the composite primary key.
						this._actv_code_type_id = default(int);
					}
					this.SendPropertyChanged("ACTVTYPE");
				}
			}
		}
		
		/// <summary>
		/// Foreign-key side of TASK_TASKACTV, which sets task_id, the other half of the primary
		/// key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TASK_TASKACTV", Storage="_TASK", ThisKey="task_id", OtherKey="task_id", IsForeignKey=true)]
		public TASK TASK
		{
			get
			{
				return this._TASK.Entity;
			}
			set
			{
				TASK previousValue = this._TASK.Entity;
				if (((previousValue != value) 
							|| (this._TASK.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TASK.Entity = null;
						previousValue.TASKACTVs.Remove(this);
					}
					this._TASK.Entity = value;
					if ((value != null))
					{
						value.TASKACTVs.Add(this);
						this._task_id = value.task_id;
					}
					else
					{
						// As with the type link, clearing the task sets task_id to 0, which
						// changes the composite key.
						this._task_id = default(int);
					}
					this.SendPropertyChanged("TASK");
				}
			}
		}
		
		/// <summary>
		/// Foreign-key side of PROJECT_TASKACTV, which keeps the project's TASKACTVs collection and
		/// proj_id in step with the reference.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_TASKACTV", Storage="_PROJECT", ThisKey="proj_id", OtherKey="proj_id", IsForeignKey=true)]
		public PROJECT PROJECT
		{
			get
			{
				return this._PROJECT.Entity;
			}
			set
			{
				PROJECT previousValue = this._PROJECT.Entity;
				if (((previousValue != value) 
							|| (this._PROJECT.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._PROJECT.Entity = null;
						previousValue.TASKACTVs.Remove(this);
					}
					this._PROJECT.Entity = value;
					if ((value != null))
					{
						value.TASKACTVs.Add(this);
						// The key is copied after the Add, so proj_id matches the new project even
						// though the guarded proj_id setter is not used.
						this._proj_id = value.proj_id;
					}
					else
					{
						this._proj_id = default(int);
					}
					this.SendPropertyChanged("PROJECT");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Same shared-args PropertyChanging raise as in the other entities; it does nothing
		/// without subscribers.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Sends the changed property's name, including reference names such as TASK or PROJECT, to
		/// PropertyChanged listeners.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
