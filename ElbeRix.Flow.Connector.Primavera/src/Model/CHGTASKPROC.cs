/*
 * Maps one row of dbo.CHGTASKPROC for LINQ to SQL, identified by the pair transaction_id and
 * proc_id. The row hangs off two parents: a CHGHEAD matched on transaction_id and a TASK matched
 * on task_id, and each parent's key is mirrored in the matching int column. Column setters raise
 * PropertyChanging and PropertyChanged only when the value actually changes, and the two
 * foreign-key columns refuse direct writes once their parent reference is set. Both parent
 * references are marked DeleteOnNull, so detaching a parent marks this row for deletion rather
 * than leaving it without a parent.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CHGTASKPROC")]
	public class CHGTASKPROC : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared args with an empty property name, reused by every PropertyChanging call so that
		/// no object is created per write; listeners cannot tell which column is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// First half of the composite key and also the foreign key to CHGHEAD, so its setter is
		/// guarded by the CHGHEAD reference.
		/// </summary>
		private int _transaction_id;
		
		/// <summary>
		/// Second half of the composite key; unlike transaction_id, no parent reference guards it.
		/// </summary>
		private int _proc_id;
		
		/// <summary>
		/// Foreign key to TASK; the TASK setter keeps it equal to the attached task's task_id.
		/// </summary>
		private int _task_id;
		
		private string _status_code;
		
		private int _proj_id;
		
		private System.Nullable<decimal> _new_complete_pct;
		
		private System.Nullable<decimal> _ovr_complete_pct;
		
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
		
		private string _proc_name;
		
		private string _ovr_proc_name;
		
		/// <summary>
		/// The two parent references start at their default in the constructor, so neither counts
		/// as loaded or assigned until a load or a setter call.
		/// </summary>
		private EntityRef<CHGHEAD> _CHGHEAD;
		
		private EntityRef<TASK> _TASK;

		public CHGTASKPROC()
		{
			this._CHGHEAD = default(EntityRef<CHGHEAD>);
			this._TASK = default(EntityRef<TASK>);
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
					// transaction_id is both part of the primary key and the CHGHEAD link; once
					// the CHGHEAD reference holds a value, changing it here would break the link,
					// so it throws and the change must go through the CHGHEAD property.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proc_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int proc_id
		{
			get
			{
				return this._proc_id;
			}
			set
			{
				// Guarded only by the equality test; any int, including 0, is accepted.
				if ((this._proc_id != value))
				{
					this.SendPropertyChanging();
					this._proc_id = value;
					this.SendPropertyChanged("proc_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_id", DbType="Int NOT NULL")]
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
					// Same guard as transaction_id, for the TASK reference: with a task of id 12
					// attached, writing 15 here throws.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status_code", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
		public string status_code
		{
			get
			{
				return this._status_code;
			}
			set
			{
				// Strings compare by content, so assigning an equal status code raises no events.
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
				// Not tied to any reference in this class, so it can be set at any time without a
				// guard.
				if ((this._proj_id != value))
				{
					this.SendPropertyChanging();
					this._proj_id = value;
					this.SendPropertyChanged("proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_complete_pct", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> new_complete_pct
		{
			get
			{
				return this._new_complete_pct;
			}
			set
			{
				// Lifted comparison on decimal?: 50.00 and 50.0 count as equal, so a change of
				// scale alone raises no events; null to 0 counts as a change.
				if ((this._new_complete_pct != value))
				{
					this.SendPropertyChanging();
					this._new_complete_pct = value;
					this.SendPropertyChanged("new_complete_pct");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_complete_pct", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> ovr_complete_pct
		{
			get
			{
				return this._ovr_complete_pct;
			}
			set
			{
				if ((this._ovr_complete_pct != value))
				{
					this.SendPropertyChanging();
					this._ovr_complete_pct = value;
					this.SendPropertyChanged("ovr_complete_pct");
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
				// Two nulls are equal and raise nothing; DateTime equality compares ticks only, so
				// values that differ only in Kind also raise nothing.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proc_name", DbType="VarChar(120)")]
		public string proc_name
		{
			get
			{
				return this._proc_name;
			}
			set
			{
				if ((this._proc_name != value))
				{
					this.SendPropertyChanging();
					this._proc_name = value;
					this.SendPropertyChanged("proc_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_proc_name", DbType="VarChar(120)")]
		public string ovr_proc_name
		{
			get
			{
				return this._ovr_proc_name;
			}
			set
			{
				if ((this._ovr_proc_name != value))
				{
					this.SendPropertyChanging();
					this._ovr_proc_name = value;
					this.SendPropertyChanged("ovr_proc_name");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull means setting CHGHEAD to null does more than break the link: the row is
		/// marked for deletion on the next submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGTASKPROC", Storage="_CHGHEAD", ThisKey="transaction_id", OtherKey="transaction_id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public CHGHEAD CHGHEAD
		{
			get
			{
				return this._CHGHEAD.Entity;
			}
			set
			{
				CHGHEAD previousValue = this._CHGHEAD.Entity;
				// Also runs when both sides are null but the reference was never assigned, so a
				// first explicit null still resets transaction_id and raises events.
				if (((previousValue != value) 
							|| (this._CHGHEAD.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before removal from the old parent's
						// CHGTASKPROCs, so if Remove leads back into this setter with null, the
						// guard sees nothing to change and stops.
						this._CHGHEAD.Entity = null;
						previousValue.CHGTASKPROCs.Remove(this);
					}
					this._CHGHEAD.Entity = value;
					if ((value != null))
					{
						value.CHGTASKPROCs.Add(this);
						// Writes the backing field, not the transaction_id property, because that
						// property throws once the reference is assigned; a head with
						// transaction_id 40 sets it to 40, and null sets it to 0.
						this._transaction_id = value.transaction_id;
					}
					else
					{
						this._transaction_id = default(int);
					}
					this.SendPropertyChanged("CHGHEAD");
				}
			}
		}
		
		/// <summary>
		/// Same shape as CHGHEAD: setting TASK to null marks this row for deletion and resets
		/// task_id to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TASK_CHGTASKPROC", Storage="_TASK", ThisKey="task_id", OtherKey="task_id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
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
						previousValue.CHGTASKPROCs.Remove(this);
					}
					this._TASK.Entity = value;
					if ((value != null))
					{
						value.CHGTASKPROCs.Add(this);
						// Copies the task's key straight into _task_id; going through the task_id
						// property would hit its own guard and throw.
						this._task_id = value.task_id;
					}
					else
					{
						this._task_id = default(int);
					}
					this.SendPropertyChanged("TASK");
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Fires before the field changes, which lets a change tracker take a copy of the old
		/// values; skipped when nobody has subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Creates new args that carry the column or association name, such as "TASK" after a
		/// parent swap, so listeners know what changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
