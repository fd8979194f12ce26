/*
 * Maps one row of the dbo.CHGTASK table for LINQ to SQL, keyed by transaction_id plus task_id and
 * tied to a parent CHGHEAD row through transaction_id. Every column setter follows the same steps:
 * compare with the stored value, raise PropertyChanging, write the backing field, then raise
 * PropertyChanged with the property name. The DataContext's change tracker relies on these events
 * to know which rows to update. The CHGHEAD property keeps both sides of the link in step: it
 * moves the task between parents' CHGTASKs collections and copies the parent's key into
 * transaction_id. Once a parent is loaded or assigned, transaction_id can only change by
 * reassigning CHGHEAD.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.Primavera.Model
{
	/// <summary>
	/// Each ColumnAttribute below names its backing field in Storage, so LINQ to SQL writes fields
	/// directly when it builds objects from query results, without going through the setters or
	/// raising their events.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CHGTASK")]
	public class CHGTASK : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared by every PropertyChanging call to avoid an allocation per change; the empty name
		/// tells listeners only that something is about to change, which is enough for the tracker
		/// to snapshot original values.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Half of the composite primary key, and also the foreign key to CHGHEAD; the CHGHEAD
		/// setter writes this field directly.
		/// </summary>
		private int _transaction_id;
		
		private int _task_id;
		
		private string _status_code;
		
		private int _proj_id;
		
		/// <summary>
		/// The new_ and ovr_ fields are separate nullable columns stored side by side; nothing in
		/// this class derives one from the other or picks between them.
		/// </summary>
		private System.Nullable<System.DateTime> _new_act_start_date;
		
		private System.Nullable<System.DateTime> _ovr_act_start_date;
		
		private System.Nullable<System.DateTime> _new_act_end_date;
		
		private System.Nullable<System.DateTime> _ovr_act_end_date;
		
		/// <summary>
		/// Decimal(17,6) keeps six digits after the point and so at most eleven before it, for
		/// example 12345678901.123456.
		/// </summary>
		private System.Nullable<decimal> _new_remain_drtn;
		
		private System.Nullable<decimal> _ovr_remain_drtn;
		
		/// <summary>
		/// Decimal(10,2) keeps two digits after the point and at most eight before; nothing here
		/// limits the value to a range such as 0 to 100.
		/// </summary>
		private System.Nullable<decimal> _new_complete_pct;
		
		private System.Nullable<decimal> _ovr_complete_pct;
		
		private System.Nullable<decimal> _ovr_act_work_qty;
		
		private System.Nullable<decimal> _new_act_work_qty;
		
		private System.Nullable<decimal> _new_act_equip_qty;
		
		private System.Nullable<decimal> _ovr_act_equip_qty;
		
		private System.Nullable<decimal> _ovr_remain_work_qty;
		
		private System.Nullable<decimal> _new_remain_work_qty;
		
		private System.Nullable<decimal> _new_remain_equip_qty;
		
		private System.Nullable<decimal> _ovr_remain_equip_qty;
		
		private System.Nullable<System.DateTime> _new_exp_end_date;
		
		private System.Nullable<System.DateTime> _ovr_exp_end_date;
		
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
		/// Holds the parent row; HasLoadedOrAssignedValue stays false until the parent is loaded
		/// through the association or assigned through the CHGHEAD setter.
		/// </summary>
		private EntityRef<CHGHEAD> _CHGHEAD;

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Starts with an empty reference, so a new task has no parent and transaction_id can still
		/// be set freely.
		/// </summary>
		public CHGTASK()
		{
			this._CHGHEAD = default(EntityRef<CHGHEAD>);
		}
		
		/// <summary>
		/// Part of the primary key and the value matched against CHGHEAD.transaction_id by the
		/// association.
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
				// Assigning the current value is a no-op, so it neither raises events nor hits the
				// guard below.
				if ((this._transaction_id != value))
				{
					// Once a parent is present, changing the key directly would split it from
					// CHGHEAD.transaction_id, so the setter throws. For example, a task attached
					// to a head with key 5 throws on transaction_id = 7, but transaction_id = 5
					// does nothing; move it by assigning CHGHEAD instead.
					if (this._CHGHEAD.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// Changing must come before the write so listeners can record the old value;
					// Changed follows with the name of the property.
					this.SendPropertyChanging();
					this._transaction_id = value;
					this.SendPropertyChanged("transaction_id");
				}
			}
		}
		
		/// <summary>
		/// Second key column; unlike transaction_id it has no association guard and can change at
		/// any time.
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
					this.SendPropertyChanging();
					this._task_id = value;
					this.SendPropertyChanged("task_id");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the column as required for LINQ to SQL, but the setter itself does
		/// not check for null. String != compares contents, so assigning an equal string raises no
		/// events.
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
		
		/// <summary>
		/// Plain required column with no association on this class.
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
					this.SendPropertyChanging();
					this._proj_id = value;
					this.SendPropertyChanged("proj_id");
				}
			}
		}
		
		/// <summary>
		/// Lifted != on nullable values counts null against a date as a change and null against
		/// null as equal, so clearing a date that is already null raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_act_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> new_act_start_date
		{
			get
			{
				return this._new_act_start_date;
			}
			set
			{
				if ((this._new_act_start_date != value))
				{
					this.SendPropertyChanging();
					this._new_act_start_date = value;
					this.SendPropertyChanged("new_act_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_act_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> ovr_act_start_date
		{
			get
			{
				return this._ovr_act_start_date;
			}
			set
			{
				if ((this._ovr_act_start_date != value))
				{
					this.SendPropertyChanging();
					this._ovr_act_start_date = value;
					this.SendPropertyChanged("ovr_act_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_act_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> new_act_end_date
		{
			get
			{
				return this._new_act_end_date;
			}
			set
			{
				if ((this._new_act_end_date != value))
				{
					this.SendPropertyChanging();
					this._new_act_end_date = value;
					this.SendPropertyChanged("new_act_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_act_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> ovr_act_end_date
		{
			get
			{
				return this._ovr_act_end_date;
			}
			set
			{
				if ((this._ovr_act_end_date != value))
				{
					this.SendPropertyChanging();
					this._ovr_act_end_date = value;
					this.SendPropertyChanged("ovr_act_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_remain_drtn", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> new_remain_drtn
		{
			get
			{
				return this._new_remain_drtn;
			}
			set
			{
				if ((this._new_remain_drtn != value))
				{
					this.SendPropertyChanging();
					this._new_remain_drtn = value;
					this.SendPropertyChanged("new_remain_drtn");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_remain_drtn", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> ovr_remain_drtn
		{
			get
			{
				return this._ovr_remain_drtn;
			}
			set
			{
				if ((this._ovr_remain_drtn != value))
				{
					this.SendPropertyChanging();
					this._ovr_remain_drtn = value;
					this.SendPropertyChanged("ovr_remain_drtn");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_act_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> ovr_act_work_qty
		{
			get
			{
				return this._ovr_act_work_qty;
			}
			set
			{
				if ((this._ovr_act_work_qty != value))
				{
					this.SendPropertyChanging();
					this._ovr_act_work_qty = value;
					this.SendPropertyChanged("ovr_act_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_act_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> new_act_work_qty
		{
			get
			{
				return this._new_act_work_qty;
			}
			set
			{
				if ((this._new_act_work_qty != value))
				{
					this.SendPropertyChanging();
					this._new_act_work_qty = value;
					this.SendPropertyChanged("new_act_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_act_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> new_act_equip_qty
		{
			get
			{
				return this._new_act_equip_qty;
			}
			set
			{
				if ((this._new_act_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._new_act_equip_qty = value;
					this.SendPropertyChanged("new_act_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_act_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> ovr_act_equip_qty
		{
			get
			{
				return this._ovr_act_equip_qty;
			}
			set
			{
				if ((this._ovr_act_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._ovr_act_equip_qty = value;
					this.SendPropertyChanged("ovr_act_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_remain_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> ovr_remain_work_qty
		{
			get
			{
				return this._ovr_remain_work_qty;
			}
			set
			{
				if ((this._ovr_remain_work_qty != value))
				{
					this.SendPropertyChanging();
					this._ovr_remain_work_qty = value;
					this.SendPropertyChanged("ovr_remain_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_remain_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> new_remain_work_qty
		{
			get
			{
				return this._new_remain_work_qty;
			}
			set
			{
				if ((this._new_remain_work_qty != value))
				{
					this.SendPropertyChanging();
					this._new_remain_work_qty = value;
					this.SendPropertyChanged("new_remain_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_remain_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> new_remain_equip_qty
		{
			get
			{
				return this._new_remain_equip_qty;
			}
			set
			{
				if ((this._new_remain_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._new_remain_equip_qty = value;
					this.SendPropertyChanged("new_remain_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_remain_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> ovr_remain_equip_qty
		{
			get
			{
				return this._ovr_remain_equip_qty;
			}
			set
			{
				if ((this._ovr_remain_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._ovr_remain_equip_qty = value;
					this.SendPropertyChanged("ovr_remain_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_new_exp_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> new_exp_end_date
		{
			get
			{
				return this._new_exp_end_date;
			}
			set
			{
				if ((this._new_exp_end_date != value))
				{
					this.SendPropertyChanging();
					this._new_exp_end_date = value;
					this.SendPropertyChanged("new_exp_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ovr_exp_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> ovr_exp_end_date
		{
			get
			{
				return this._ovr_exp_end_date;
			}
			set
			{
				if ((this._ovr_exp_end_date != value))
				{
					this.SendPropertyChanging();
					this._ovr_exp_end_date = value;
					this.SendPropertyChanged("ovr_exp_end_date");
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
		
		/// <summary>
		/// Plain nullable integer column; no association is declared for it here.
		/// </summary>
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
		
		/// <summary>
		/// Plain nullable column, like delete_date below; nothing in this class filters or hides
		/// rows by either value.
		/// </summary>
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
		/// Joins this.transaction_id to CHGHEAD.transaction_id with this side holding the foreign
		/// key. DeleteOnNull=true makes LINQ to SQL delete this row on SubmitChanges when CHGHEAD
		/// is set to null, instead of leaving it without a parent. DeleteRule gives the cascade
		/// rule used when the database schema is generated.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="CHGHEAD_CHGTASK", Storage="_CHGHEAD", ThisKey="transaction_id", OtherKey="transaction_id", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public CHGHEAD CHGHEAD
		{
			get
			{
				return this._CHGHEAD.Entity;
			}
			set
			{
				// The old parent is read first so the task can be taken out of its collection
				// before the reference is replaced.
				CHGHEAD previousValue = this._CHGHEAD.Entity;
				// The second test lets the block run even when the old and new values are both
				// null but nothing was loaded yet, so the first assignment still marks the
				// reference as assigned and sets transaction_id.
				if (((previousValue != value) 
							|| (this._CHGHEAD.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove, so any call back into this
						// setter from the parent's collection finds no previous parent and does
						// not remove the task a second time.
						this._CHGHEAD.Entity = null;
						previousValue.CHGTASKs.Remove(this);
					}
					this._CHGHEAD.Entity = value;
					if ((value != null))
					{
						// Joining the new parent's collection and then copying its key keeps both
						// sides matched. For example, assigning a head with transaction_id 12
						// writes 12 to the field directly, skipping the transaction_id setter's
						// guard and raising no event named transaction_id.
						value.CHGTASKs.Add(this);
						this._transaction_id = value.transaction_id;
					}
					else
					{
						// Without a parent the key falls back to 0; with DeleteOnNull this row is
						// then scheduled for deletion rather than saved under key 0.
						this._transaction_id = default(int);
					}
					// One Changed event names CHGHEAD, even though transaction_id may have changed
					// as well.
					this.SendPropertyChanged("CHGHEAD");
				}
			}
		}
		
		/// <summary>
		/// Virtual so a subclass can hook every pending change; does nothing when no handler is
		/// attached, and always passes the shared args without a property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds new args on each call so handlers receive the exact property name; like
		/// SendPropertyChanging it does nothing when there are no handlers.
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
