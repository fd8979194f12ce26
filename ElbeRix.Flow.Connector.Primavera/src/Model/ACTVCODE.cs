/*
 * Maps one row of dbo.ACTVCODE to an object that LINQ to SQL can load, track and write back. Each
 * column setter compares the new value with the stored one and, only when they differ, raises
 * PropertyChanging before the write and PropertyChanged after it, which is how a DataContext
 * notices edits. The row links to a set of TASKACTV rows that share its actv_code_id, and to one
 * ACTVTYPE parent whose key is mirrored in actv_code_type_id. The ACTVTYPE setter and the two set
 * callbacks update the other side of each link as well as this one.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ACTVCODE")]
	public class ACTVCODE : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every change notification of every instance; its property name is empty, so
		/// PropertyChanging listeners learn that something on the row will change but not which
		/// column.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _actv_code_id;
		
		private int _actv_code_type_id;
		
		private int _seq_num;
		
		private string _short_name;
		
		private System.Nullable<int> _parent_actv_code_id;
		
		private string _actv_code_name;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;
		
		private string _color;
		
		/// <summary>
		/// Child rows whose actv_code_id equals this row's key; the constructor builds it with the
		/// attach and detach callbacks so that adds and removes also update each child's back
		/// reference.
		/// </summary>
		private EntitySet<TASKACTV> _TASKACTVs;
		
		/// <summary>
		/// Holds the parent type once it is loaded or assigned; HasLoadedOrAssignedValue on it
		/// decides whether actv_code_type_id may still be written directly.
		/// </summary>
		private EntityRef<ACTVTYPE> _ACTVTYPE;

		public ACTVCODE()
		{
			// The set must exist before any load or add, since TASKACTVs returns this field and
			// its setter calls Assign on it instead of replacing it.
			this._TASKACTVs = new EntitySet<TASKACTV>(new Action<TASKACTV>(this.attach_TASKACTVs), new Action<TASKACTV>(this.detach_TASKACTVs));
			this._ACTVTYPE = default(EntityRef<ACTVTYPE>);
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
				// Equal values return without events, so writing back an unchanged key does not
				// mark the row as modified.
				if ((this._actv_code_id != value))
				{
					this.SendPropertyChanging();
					this._actv_code_id = value;
					this.SendPropertyChanged("actv_code_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_type_id", DbType="Int NOT NULL")]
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
					// Once the ACTVTYPE reference holds a value, the foreign key can only change
					// through the ACTVTYPE property; writing, say, 5 here while a type with id 7
					// is attached throws instead of letting key and reference disagree.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_short_name", DbType="VarChar(60) NOT NULL", CanBeNull=false)]
		public string short_name
		{
			get
			{
				return this._short_name;
			}
			set
			{
				// Strings compare by content, so assigning an equal copy raises no events, while
				// null and an empty string count as different.
				if ((this._short_name != value))
				{
					this.SendPropertyChanging();
					this._short_name = value;
					this.SendPropertyChanged("short_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parent_actv_code_id", DbType="Int")]
		public System.Nullable<int> parent_actv_code_id
		{
			get
			{
				return this._parent_actv_code_id;
			}
			set
			{
				// Lifted nullable comparison: null to null counts as equal and raises nothing,
				// while null to 0 is a change.
				if ((this._parent_actv_code_id != value))
				{
					this.SendPropertyChanging();
					this._parent_actv_code_id = value;
					this.SendPropertyChanged("parent_actv_code_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_actv_code_name", DbType="VarChar(120)")]
		public string actv_code_name
		{
			get
			{
				return this._actv_code_name;
			}
			set
			{
				if ((this._actv_code_name != value))
				{
					this.SendPropertyChanging();
					this._actv_code_name = value;
					this.SendPropertyChanged("actv_code_name");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_color", DbType="VarChar(6)")]
		public string color
		{
			get
			{
				return this._color;
			}
			set
			{
				if ((this._color != value))
				{
					this.SendPropertyChanging();
					this._color = value;
					this.SendPropertyChanged("color");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVCODE_TASKACTV", Storage="_TASKACTVs", ThisKey="actv_code_id", OtherKey="actv_code_id")]
		public EntitySet<TASKACTV> TASKACTVs
		{
			get
			{
				return this._TASKACTVs;
			}
			set
			{
				// Assign fills the existing set with the given items instead of swapping the
				// field, so the set built in the constructor, with its callbacks, stays in place.
				this._TASKACTVs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="ACTVTYPE_ACTVCODE", Storage="_ACTVTYPE", ThisKey="actv_code_type_id", OtherKey="actv_code_type_id", IsForeignKey=true)]
		public ACTVTYPE ACTVTYPE
		{
			get
			{
				return this._ACTVTYPE.Entity;
			}
			set
			{
				ACTVTYPE previousValue = this._ACTVTYPE.Entity;
				// The second test lets the first assignment through even when both values are
				// null, so assigning null to a never-loaded reference still records an assigned
				// value.
				if (((previousValue != value) 
							|| (this._ACTVTYPE.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove is called, so if the removal
						// leads back into this setter with null, it finds nothing left to detach
						// and stops at the guard.
						this._ACTVTYPE.Entity = null;
						previousValue.ACTVCODEs.Remove(this);
					}
					this._ACTVTYPE.Entity = value;
					if ((value != null))
					{
						value.ACTVCODEs.Add(this);
						// Writes the backing field, not the actv_code_type_id property, which
						// would throw now that the reference is assigned; a type with id 7 leaves
						// the key at 7, and null leaves it at 0.
						this._actv_code_type_id = value.actv_code_type_id;
					}
					else
					{
						this._actv_code_type_id = default(int);
					}
					this.SendPropertyChanged("ACTVTYPE");
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before every field write so a listener can capture the row's state before it
		/// changes; does nothing when no handler is attached.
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
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Run by the TASKACTVs set when a row is added; points that row's ACTVCODE at this code so
		/// both sides of the link match.
		/// </summary>
		private void attach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.ACTVCODE = this;
		}
		
		/// <summary>
		/// Run when a row leaves the TASKACTVs set; clears that row's ACTVCODE so it no longer
		/// points here.
		/// </summary>
		private void detach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.ACTVCODE = null;
		}
	}
}
