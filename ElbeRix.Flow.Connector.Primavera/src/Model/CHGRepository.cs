/*
 * Maps two SQL tables to LINQ to SQL entities. dbo.CHGHEAD holds a header row keyed by
 * transaction_id. dbo.CHGUDFVALUE holds rows keyed by transaction_id plus fk_id, each with ovr_
 * and new_ text, number, code and date columns. Every column setter writes its field only when the
 * value differs, raising PropertyChanging before the write and PropertyChanged after it, and a
 * DataContext uses these events to track edits. The two classes keep their link consistent from
 * both ends: CHGHEAD's EntitySet callbacks set the child's CHGHEAD reference, and that reference's
 * setter moves the child between parents' sets and copies the parent key.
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
	/// Mapped to dbo.CHGHEAD with transaction_id as the sole primary-key column. The CHGUDFVALUE,
	/// CHGTASK and CHGTASKPROC collections all join to it through their own transaction_id column.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CHGHEAD")]
	public class CHGHEAD : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared args object with an empty property name is used for every
		/// PropertyChanging event, so raising it allocates nothing. Listeners learn only that this
		/// entity is about to change, not which member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _transaction_id;
		
		private System.DateTime _transaction_date;
		
		private string _request_user_name;
		
		private System.Nullable<int> _request_user_id;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;

		private EntitySet<CHGUDFVALUE> _CHGUDFVALUEs;
		
		private EntitySet<CHGTASK> _CHGTASKs;
		
		private EntitySet<CHGTASKPROC> _CHGTASKPROCs;
		
		public CHGHEAD()
		{
			// Each set gets attach and detach callbacks, so adding a child points it back at this
			// head and removing a child clears that pointer. The sets must exist before use
			// because the association setters call Assign on them rather than replacing them.
			this._CHGUDFVALUEs = new EntitySet<CHGUDFVALUE>(new Action<CHGUDFVALUE>(this.attach_CHGUDFVALUEs), new Action<CHGUDFVALUE>(this.detach_CHGUDFVALUEs));
			this._CHGTASKs = new EntitySet<CHGTASK>(new Action<CHGTASK>(this.attach_CHGTASKs), new Action<CHGTASK>(this.detach_CHGTASKs));
			this._CHGTASKPROCs = new EntitySet<CHGTASKPROC>(new Action<CHGTASKPROC>(this.attach_CHGTASKPROCs), new Action<CHGTASKPROC>(this.detach_CHGTASKPROCs));
		}

		/// <summary>
		/// The primary key that child rows copy. Changing it here does not rewrite the
		/// transaction_id already copied into attached children.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_transaction_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int transaction_id
		{
			get
			{
				return this._transaction_id;
			}
			set
			{
				// The inequality check means that reassigning the current value raises no events,
				// so change tracking is not triggered for a no-op write.
				if ((this._transaction_id != value))
				{
					this.SendPropertyChanging();
					this._transaction_id = value;
					this.SendPropertyChanged("transaction_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_transaction_date", DbType="DateTime NOT NULL")]
		public System.DateTime transaction_date
		{
			get
			{
				return this._transaction_date;
			}
			set
			{
				if ((this._transaction_date != value))
				{
					this.SendPropertyChanging();
					this._transaction_date = value;
					this.SendPropertyChanged("transaction_date");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false mirrors the NOT NULL column, but the setter itself accepts null like any
		/// other string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_request_user_name", DbType="VarChar(255) NOT NULL", CanBeNull=false)]
		public string request_user_name
		{
			get
			{
				return this._request_user_name;
			}
			set
			{
				if ((this._request_user_name != value))
				{
					this.SendPropertyChanging();
					this._request_user_name = value;
					this.SendPropertyChanged("request_user_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_request_user_id", DbType="Int")]
		public System.Nullable<int> request_user_id
		{
			get
			{
				return this._request_user_id;
			}
			set
			{
				// Comparing Nullable<int> with != is lifted: null against null counts as equal and
				// raises nothing, while null against 5 counts as different and fires both events.
				if ((this._request_user_id != value))
				{
					this.SendPropertyChanging();
					this._request_user_id = value;
					this.SendPropertyChanged("request_user_id");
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
		/// Holds the CHGUDFVALUE rows whose transaction_id equals this head's transaction_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGUDFVALUE", Storage="_CHGUDFVALUEs", ThisKey="transaction_id", OtherKey="transaction_id")]
		public EntitySet<CHGUDFVALUE> CHGUDFVALUEs
		{
			get
			{
				return this._CHGUDFVALUEs;
			}
			set
			{
				// Assign replaces the contents of the existing set instead of swapping the set
				// object. This keeps the constructor's attach and detach callbacks running for
				// every item added or removed.
				this._CHGUDFVALUEs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGTASK", Storage="_CHGTASKs", ThisKey="transaction_id", OtherKey="transaction_id")]
		public EntitySet<CHGTASK> CHGTASKs
		{
			get
			{
				return this._CHGTASKs;
			}
			set
			{
				this._CHGTASKs.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGTASKPROC", Storage="_CHGTASKPROCs", ThisKey="transaction_id", OtherKey="transaction_id")]
		public EntitySet<CHGTASKPROC> CHGTASKPROCs
		{
			get
			{
				return this._CHGTASKPROCs;
			}
			set
			{
				this._CHGTASKPROCs.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Checks for subscribers first, so an entity with no DataContext or listener attached
		/// raises nothing. The method is virtual so a subclass can override it.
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
		
		/// <summary>
		/// Runs when a CHGUDFVALUE is added to CHGUDFVALUEs. It signals that the head is changing,
		/// then sets the child's CHGHEAD. That setter copies this head's transaction_id into the
		/// child, and its own Add call re-enters without effect because the reference already holds
		/// this head.
		/// </summary>
		private void attach_CHGUDFVALUEs(CHGUDFVALUE entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = this;
		}
		
		/// <summary>
		/// Runs when a CHGUDFVALUE is removed from the set. Clearing the child's CHGHEAD also
		/// resets the child's transaction_id to 0 through the child setter.
		/// </summary>
		private void detach_CHGUDFVALUEs(CHGUDFVALUE entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = null;
		}
		
		/// <summary>
		/// Same attach pattern for rows added to CHGTASKs: raise PropertyChanging on the head, then
		/// point the child's CHGHEAD at it.
		/// </summary>
		private void attach_CHGTASKs(CHGTASK entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = this;
		}
		
		private void detach_CHGTASKs(CHGTASK entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = null;
		}
		
		/// <summary>
		/// Same attach pattern for rows added to CHGTASKPROCs.
		/// </summary>
		private void attach_CHGTASKPROCs(CHGTASKPROC entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = this;
		}
		
		private void detach_CHGTASKPROCs(CHGTASKPROC entity)
		{
			this.SendPropertyChanging();
			entity.CHGHEAD = null;
		}
	}

	/// <summary>
	/// Mapped to dbo.CHGUDFVALUE with a composite key of transaction_id and fk_id. transaction_id
	/// also serves as the foreign key to CHGHEAD.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CHGUDFVALUE")]
	public class CHGUDFVALUE : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _transaction_id;
		
		private int _fk_id;
		
		private string _status_code;
		
		private int _proj_id;
		
		private System.Nullable<int> _udf_type_id;
		
		private string _ovr_udf_text;
		
		private System.Nullable<decimal> _ovr_udf_number;
		
		private System.Nullable<int> _ovr_udf_code_id;
		
		private System.Nullable<System.DateTime> _ovr_udf_date;
		
		private string _new_udf_text;
		
		private System.Nullable<decimal> _new_udf_number;
		
		private System.Nullable<int> _new_udf_code_id;
		
		private System.Nullable<System.DateTime> _new_udf_date;
		
		private System.Nullable<System.DateTime> _approval_date;
		
		private string _approval_user_name;
		
		private System.Nullable<int> _approval_user_id;
		
		private System.Nullable<System.DateTime> _held_date;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;

		/// <summary>
		/// Holds the parent head. In its default state it has no entity, and
		/// HasLoadedOrAssignedValue stays false until the parent is loaded or assigned.
		/// </summary>
		private EntityRef<CHGHEAD> _CHGHEAD;
		
		public CHGUDFVALUE()
		{
			this._CHGHEAD = default(EntityRef<CHGHEAD>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_transaction_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int transaction_id
		{
			get
			{
				return this._transaction_id;
			}
			set
			{
				if ((this._transaction_id != value))
				{
					// Once a parent is loaded or assigned, the key belongs to the CHGHEAD
					// reference, so a direct write would disagree with it and throws instead. To
					// move the row to another head, assign CHGHEAD, which copies the new key.
					if (this._CHGHEAD.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._transaction_id = value;
					this.SendPropertyChanged("transaction_id");
				}
			}
		}
		
		/// <summary>
		/// Second part of the composite key. It has no parent guard, so it can be changed whether
		/// or not CHGHEAD is set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fk_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int fk_id
		{
			get
			{
				return this._fk_id;
			}
			set
			{
				if ((this._fk_id != value))
				{
					this.SendPropertyChanging();
					this._fk_id = value;
					this.SendPropertyChanged("fk_id");
				}
			}
		}

		/// <summary>
		/// NOT NULL VarChar(20). As with other strings, the setter does not reject null or longer
		/// text; only the mapping records the limits.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status_code", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
		public string status_code
		{
			get
			{
				return this._status_code;
			}
			set
			{
				if ((this._status_code != value))
				{
					this.SendPropertyChanging();
					this._status_code = value;
					this.SendPropertyChanged("status_code");
				}
			}
		}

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
					this.SendPropertyChanging();
					this._proj_id = value;
					this.SendPropertyChanged("proj_id");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_udf_type_id", DbType="Int")]
		public System.Nullable<int> udf_type_id
		{
			get
			{
				return this._udf_type_id;
			}
			set
			{
				if ((this._udf_type_id != value))
				{
					this.SendPropertyChanging();
					this._udf_type_id = value;
					this.SendPropertyChanged("udf_type_id");
				}
			}
		}

		/// <summary>
		/// The ovr_ and new_ groups each carry one text, number, code and date column with matching
		/// types. Each column is set independently, and no setter checks the others.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_udf_text", DbType="VarChar(255)")]
		public string ovr_udf_text
		{
			get
			{
				return this._ovr_udf_text;
			}
			set
			{
				if ((this._ovr_udf_text != value))
				{
					this.SendPropertyChanging();
					this._ovr_udf_text = value;
					this.SendPropertyChanged("ovr_udf_text");
				}
			}
		}
		
		/// <summary>
		/// Decimal(28,10) allows 28 digits in total with 10 after the point, leaving 18 before it.
		/// For example, 12.5 is held as 12.5000000000.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_udf_number", DbType="Decimal(28,10)")]
		public System.Nullable<decimal> ovr_udf_number
		{
			get
			{
				return this._ovr_udf_number;
			}
			set
			{
				if ((this._ovr_udf_number != value))
				{
					this.SendPropertyChanging();
					this._ovr_udf_number = value;
					this.SendPropertyChanged("ovr_udf_number");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_udf_code_id", DbType="Int")]
		public System.Nullable<int> ovr_udf_code_id
		{
			get
			{
				return this._ovr_udf_code_id;
			}
			set
			{
				if ((this._ovr_udf_code_id != value))
				{
					this.SendPropertyChanging();
					this._ovr_udf_code_id = value;
					this.SendPropertyChanged("ovr_udf_code_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_udf_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> ovr_udf_date
		{
			get
			{
				return this._ovr_udf_date;
			}
			set
			{
				if ((this._ovr_udf_date != value))
				{
					this.SendPropertyChanging();
					this._ovr_udf_date = value;
					this.SendPropertyChanged("ovr_udf_date");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_udf_text", DbType="VarChar(255)")]
		public string new_udf_text
		{
			get
			{
				return this._new_udf_text;
			}
			set
			{
				if ((this._new_udf_text != value))
				{
					this.SendPropertyChanging();
					this._new_udf_text = value;
					this.SendPropertyChanged("new_udf_text");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_udf_number", DbType="Decimal(28,10)")]
		public System.Nullable<decimal> new_udf_number
		{
			get
			{
				return this._new_udf_number;
			}
			set
			{
				if ((this._new_udf_number != value))
				{
					this.SendPropertyChanging();
					this._new_udf_number = value;
					this.SendPropertyChanged("new_udf_number");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_udf_code_id", DbType="Int")]
		public System.Nullable<int> new_udf_code_id
		{
			get
			{
				return this._new_udf_code_id;
			}
			set
			{
				if ((this._new_udf_code_id != value))
				{
					this.SendPropertyChanging();
					this._new_udf_code_id = value;
					this.SendPropertyChanged("new_udf_code_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_udf_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> new_udf_date
		{
			get
			{
				return this._new_udf_date;
			}
			set
			{
				if ((this._new_udf_date != value))
				{
					this.SendPropertyChanging();
					this._new_udf_date = value;
					this.SendPropertyChanged("new_udf_date");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_approval_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> approval_date
		{
			get
			{
				return this._approval_date;
			}
			set
			{
				if ((this._approval_date != value))
				{
					this.SendPropertyChanging();
					this._approval_date = value;
					this.SendPropertyChanged("approval_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_approval_user_name", DbType="VarChar(255)")]
		public string approval_user_name
		{
			get
			{
				return this._approval_user_name;
			}
			set
			{
				if ((this._approval_user_name != value))
				{
					this.SendPropertyChanging();
					this._approval_user_name = value;
					this.SendPropertyChanged("approval_user_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_approval_user_id", DbType="Int")]
		public System.Nullable<int> approval_user_id
		{
			get
			{
				return this._approval_user_id;
			}
			set
			{
				if ((this._approval_user_id != value))
				{
					this.SendPropertyChanging();
					this._approval_user_id = value;
					this.SendPropertyChanged("approval_user_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_held_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> held_date
		{
			get
			{
				return this._held_date;
			}
			set
			{
				if ((this._held_date != value))
				{
					this.SendPropertyChanging();
					this._held_date = value;
					this.SendPropertyChanged("held_date");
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
		/// IsForeignKey marks this side as the holder of transaction_id. DeleteOnNull=true tells
		/// LINQ to SQL to delete this row, rather than store an orphan, when CHGHEAD is set to null
		/// and changes are submitted. DeleteRule records CASCADE for the foreign key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGUDFVALUE", Storage="_CHGHEAD", ThisKey="transaction_id", OtherKey="transaction_id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public CHGHEAD CHGHEAD
		{
			get
			{
				return this._CHGHEAD.Entity;
			}
			set
			{
				CHGHEAD previousValue = this._CHGHEAD.Entity;
				// The second condition lets the body run even when the value looks unchanged but
				// nothing has been loaded or assigned yet. For example, assigning null to a fresh
				// entity still marks the reference as assigned and sets transaction_id to 0.
				if (((previousValue != value) 
							|| (this._CHGHEAD.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove because Remove calls
						// detach_CHGUDFVALUEs, which sets CHGHEAD to null and re-enters this
						// setter. With the entity already null and marked assigned, that nested
						// call fails the condition and returns, which stops the recursion.
						this._CHGHEAD.Entity = null;
						previousValue.CHGUDFVALUEs.Remove(this);
					}
					this._CHGHEAD.Entity = value;
					if ((value != null))
					{
						// Add calls attach_CHGUDFVALUEs, which assigns this same head back to this
						// property. Because the reference already holds it, the nested call exits
						// at once.
						value.CHGUDFVALUEs.Add(this);
						// The field is written directly because the transaction_id setter would
						// now throw, the reference having a value. For example, a head with
						// transaction_id 42 gives this row transaction_id 42.
						this._transaction_id = value.transaction_id;
					}
					else
					{
						// Detaching from any head resets the key to 0, not to null, since the
						// column is a non-nullable int.
						this._transaction_id = default(int);
					}
					this.SendPropertyChanged("CHGHEAD");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Uses the same shared empty-name args as CHGHEAD, so listeners cannot tell which column
		/// is about to change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object is created per call so the changed member's name reaches listeners.
		/// For example, a change to status_code raises PropertyChanged with "status_code".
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
#pragma warning restore 1591
