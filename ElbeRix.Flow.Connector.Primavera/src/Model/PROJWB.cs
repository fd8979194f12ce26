/*
 * Maps one row of dbo.PROJWBS to an object that LINQ to SQL can query, track and write back. Every
 * column setter compares the new value with the stored one. Only when they differ does it raise
 * PropertyChanging before the write and PropertyChanged after it, which is how a change tracker
 * learns the row is dirty. Two associations link the row to others: TASKs, the set of TASK rows
 * sharing its wbs_id, and PROJECT, the single parent whose proj_id it stores. The PROJECT setter
 * and the TASKs hooks update both ends of each link, so the object graph and the key fields stay
 * in step.
 */
namespace ElbeRix.Flow.Connector.Primavera.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System;
	using System.ComponentModel;

	/// <summary>
	/// The table attribute ties this class to dbo.PROJWBS. The two interfaces let a DataContext
	/// learn of edits from the events raised below.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PROJWBS")]
	public class PROJWB : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance serves every PropertyChanging event, so raising that event allocates
		/// nothing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backing fields hold the column values. Each Column attribute names its field through
		/// Storage, so LINQ to SQL can fill the field for a loaded row without going through the
		/// setter.
		/// </summary>
		private int _wbs_id;
		
		private int _proj_id;
		
		private int _obs_id;
		
		private int _seq_num;
		
		/// <summary>
		/// Nullable fields mirror columns that allow NULL; a null here is written as NULL, not as
		/// zero.
		/// </summary>
		private System.Nullable<decimal> _est_wt;
		
		private string _proj_node_flag;
		
		private string _sum_data_flag;
		
		private string _status_code;
		
		private string _wbs_short_name;
		
		private string _wbs_name;
		
		private System.Nullable<int> _phase_id;
		
		private System.Nullable<int> _parent_wbs_id;
		
		private System.Nullable<int> _ev_user_pct;
		
		private System.Nullable<decimal> _ev_etc_user_value;
		
		private System.Nullable<decimal> _orig_cost;
		
		private System.Nullable<decimal> _indep_remain_total_cost;
		
		private System.Nullable<decimal> _ann_dscnt_rate_pct;
		
		private string _dscnt_period_type;
		
		private System.Nullable<decimal> _indep_remain_work_qty;
		
		private System.Nullable<System.DateTime> _anticip_start_date;
		
		private System.Nullable<System.DateTime> _anticip_end_date;
		
		private string _ev_compute_type;
		
		private string _ev_etc_compute_type;
		
		private System.Nullable<int> _resp_team_id;
		
		private System.Nullable<int> _iteration_id;
		
		private string _guid;
		
		private string _tmpl_guid;
		
		private System.Nullable<decimal> _original_qty;
		
		private System.Nullable<decimal> _rqmt_rem_qty;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;
		
		private string _intg_type;
		
		private System.Nullable<int> _status_reviewer;
		
		private string _intg_wbs;
		
		/// <summary>
		/// Child task rows. The set is built in the constructor with attach and detach hooks, and
		/// the TASKs setter refills this same instance rather than replacing it.
		/// </summary>
		private EntitySet<TASK> _TASKs;
		
		/// <summary>
		/// Holds the parent PROJECT; until it is loaded or assigned, proj_id may still be set
		/// directly.
		/// </summary>
		private EntityRef<PROJECT> _PROJECT;

    public PROJWB()
        {
			// The two hooks run as tasks enter or leave the set, pointing each task's PROJWB back
			// at this row or clearing it.
			this._TASKs = new EntitySet<TASK>(new Action<TASK>(this.attach_TASKs), new Action<TASK>(this.detach_TASKs));
			// A default EntityRef starts with nothing loaded or assigned. This lets a new row
			// receive proj_id through its own setter before any PROJECT is attached.
			this._PROJECT = default(EntityRef<PROJECT>);
		}

		/// <summary>
		/// Primary key; it is also the value that TASKs matches against each task's wbs_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_wbs_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int wbs_id
		{
			get
			{
				return this._wbs_id;
			}
			set
			{
				// Equal values return early, so assigning the current value again raises no events
				// and leaves the row unmarked.
				if ((this._wbs_id != value))
				{
					// PropertyChanging must come before the field is written, so a listener can
					// still read the old value.
					this.SendPropertyChanging();
					this._wbs_id = value;
					this.SendPropertyChanged("wbs_id");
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
					// Once PROJECT has been loaded or assigned, the key may only move by assigning
					// PROJECT, and a differing value here throws instead. Example: with a loaded
					// project whose proj_id is 7, setting proj_id to 8 throws, while setting it to
					// 7 returns at the equality check.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_obs_id", DbType="Int NOT NULL")]
		public int obs_id
		{
			get
			{
				return this._obs_id;
			}
			set
			{
				if ((this._obs_id != value))
				{
					this.SendPropertyChanging();
					this._obs_id = value;
					this.SendPropertyChanged("obs_id");
				}
			}
		}
		
		/// <summary>
		/// A NOT NULL int column with no link to other rows, so a new row carries 0 here unless it
		/// is set.
		/// </summary>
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
		
		/// <summary>
		/// Decimal(10,2) holds at most eight digits before the point and two after; the setter
		/// itself checks neither range nor scale.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_est_wt", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> est_wt
		{
			get
			{
				return this._est_wt;
			}
			set
			{
				// The lifted != treats null and a value as different and two nulls as equal. So
				// null to 0 raises both events, while null to null raises none.
				if ((this._est_wt != value))
				{
					this.SendPropertyChanging();
					this._est_wt = value;
					this.SendPropertyChanged("est_wt");
				}
			}
		}
		
		/// <summary>
		/// The column is NOT NULL and one character wide, but the setter accepts any string. Those
		/// limits meet the value only when the row is written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_node_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string proj_node_flag
		{
			get
			{
				return this._proj_node_flag;
			}
			set
			{
				// String != compares text, not references, so assigning an equal string from
				// another instance raises nothing.
				if ((this._proj_node_flag != value))
				{
					this.SendPropertyChanging();
					this._proj_node_flag = value;
					this.SendPropertyChanged("proj_node_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sum_data_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string sum_data_flag
		{
			get
			{
				return this._sum_data_flag;
			}
			set
			{
				if ((this._sum_data_flag != value))
				{
					this.SendPropertyChanging();
					this._sum_data_flag = value;
					this.SendPropertyChanged("sum_data_flag");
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
				if ((this._status_code != value))
				{
					this.SendPropertyChanging();
					this._status_code = value;
					this.SendPropertyChanged("status_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_wbs_short_name", DbType="VarChar(40) NOT NULL", CanBeNull=false)]
		public string wbs_short_name
		{
			get
			{
				return this._wbs_short_name;
			}
			set
			{
				if ((this._wbs_short_name != value))
				{
					this.SendPropertyChanging();
					this._wbs_short_name = value;
					this.SendPropertyChanged("wbs_short_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_wbs_name", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string wbs_name
		{
			get
			{
				return this._wbs_name;
			}
			set
			{
				if ((this._wbs_name != value))
				{
					this.SendPropertyChanging();
					this._wbs_name = value;
					this.SendPropertyChanged("wbs_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_phase_id", DbType="Int")]
		public System.Nullable<int> phase_id
		{
			get
			{
				return this._phase_id;
			}
			set
			{
				if ((this._phase_id != value))
				{
					this.SendPropertyChanging();
					this._phase_id = value;
					this.SendPropertyChanged("phase_id");
				}
			}
		}
		
		/// <summary>
		/// Plain nullable key to another WBS row. No association is declared for it here, so
		/// setting it neither loads nor checks that parent.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_parent_wbs_id", DbType="Int")]
		public System.Nullable<int> parent_wbs_id
		{
			get
			{
				return this._parent_wbs_id;
			}
			set
			{
				if ((this._parent_wbs_id != value))
				{
					this.SendPropertyChanging();
					this._parent_wbs_id = value;
					this.SendPropertyChanged("parent_wbs_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ev_user_pct", DbType="Int")]
		public System.Nullable<int> ev_user_pct
		{
			get
			{
				return this._ev_user_pct;
			}
			set
			{
				if ((this._ev_user_pct != value))
				{
					this.SendPropertyChanging();
					this._ev_user_pct = value;
					this.SendPropertyChanged("ev_user_pct");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ev_etc_user_value", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> ev_etc_user_value
		{
			get
			{
				return this._ev_etc_user_value;
			}
			set
			{
				if ((this._ev_etc_user_value != value))
				{
					this.SendPropertyChanging();
					this._ev_etc_user_value = value;
					this.SendPropertyChanged("ev_etc_user_value");
				}
			}
		}
		
		/// <summary>
		/// Cost columns are Decimal(23,6): up to seventeen digits before the point and six after.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_orig_cost", DbType="Decimal(23,6)")]
		public System.Nullable<decimal> orig_cost
		{
			get
			{
				return this._orig_cost;
			}
			set
			{
				if ((this._orig_cost != value))
				{
					this.SendPropertyChanging();
					this._orig_cost = value;
					this.SendPropertyChanged("orig_cost");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_indep_remain_total_cost", DbType="Decimal(23,6)")]
		public System.Nullable<decimal> indep_remain_total_cost
		{
			get
			{
				return this._indep_remain_total_cost;
			}
			set
			{
				if ((this._indep_remain_total_cost != value))
				{
					this.SendPropertyChanging();
					this._indep_remain_total_cost = value;
					this.SendPropertyChanged("indep_remain_total_cost");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ann_dscnt_rate_pct", DbType="Decimal(18,6)")]
		public System.Nullable<decimal> ann_dscnt_rate_pct
		{
			get
			{
				return this._ann_dscnt_rate_pct;
			}
			set
			{
				if ((this._ann_dscnt_rate_pct != value))
				{
					this.SendPropertyChanging();
					this._ann_dscnt_rate_pct = value;
					this.SendPropertyChanged("ann_dscnt_rate_pct");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_dscnt_period_type", DbType="VarChar(20)")]
		public string dscnt_period_type
		{
			get
			{
				return this._dscnt_period_type;
			}
			set
			{
				if ((this._dscnt_period_type != value))
				{
					this.SendPropertyChanging();
					this._dscnt_period_type = value;
					this.SendPropertyChanged("dscnt_period_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_indep_remain_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> indep_remain_work_qty
		{
			get
			{
				return this._indep_remain_work_qty;
			}
			set
			{
				if ((this._indep_remain_work_qty != value))
				{
					this.SendPropertyChanging();
					this._indep_remain_work_qty = value;
					this.SendPropertyChanged("indep_remain_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_anticip_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> anticip_start_date
		{
			get
			{
				return this._anticip_start_date;
			}
			set
			{
				if ((this._anticip_start_date != value))
				{
					this.SendPropertyChanging();
					this._anticip_start_date = value;
					this.SendPropertyChanged("anticip_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_anticip_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> anticip_end_date
		{
			get
			{
				return this._anticip_end_date;
			}
			set
			{
				if ((this._anticip_end_date != value))
				{
					this.SendPropertyChanging();
					this._anticip_end_date = value;
					this.SendPropertyChanged("anticip_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ev_compute_type", DbType="VarChar(20)")]
		public string ev_compute_type
		{
			get
			{
				return this._ev_compute_type;
			}
			set
			{
				if ((this._ev_compute_type != value))
				{
					this.SendPropertyChanging();
					this._ev_compute_type = value;
					this.SendPropertyChanged("ev_compute_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ev_etc_compute_type", DbType="VarChar(20)")]
		public string ev_etc_compute_type
		{
			get
			{
				return this._ev_etc_compute_type;
			}
			set
			{
				if ((this._ev_etc_compute_type != value))
				{
					this.SendPropertyChanging();
					this._ev_etc_compute_type = value;
					this.SendPropertyChanged("ev_etc_compute_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_resp_team_id", DbType="Int")]
		public System.Nullable<int> resp_team_id
		{
			get
			{
				return this._resp_team_id;
			}
			set
			{
				if ((this._resp_team_id != value))
				{
					this.SendPropertyChanging();
					this._resp_team_id = value;
					this.SendPropertyChanged("resp_team_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_iteration_id", DbType="Int")]
		public System.Nullable<int> iteration_id
		{
			get
			{
				return this._iteration_id;
			}
			set
			{
				if ((this._iteration_id != value))
				{
					this.SendPropertyChanging();
					this._iteration_id = value;
					this.SendPropertyChanged("iteration_id");
				}
			}
		}
		
		/// <summary>
		/// The value is kept as VarChar(22) text rather than System.Guid, so comparison and change
		/// detection work on the string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_guid", DbType="VarChar(22)")]
		public string guid
		{
			get
			{
				return this._guid;
			}
			set
			{
				if ((this._guid != value))
				{
					this.SendPropertyChanging();
					this._guid = value;
					this.SendPropertyChanged("guid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_tmpl_guid", DbType="VarChar(22)")]
		public string tmpl_guid
		{
			get
			{
				return this._tmpl_guid;
			}
			set
			{
				if ((this._tmpl_guid != value))
				{
					this.SendPropertyChanging();
					this._tmpl_guid = value;
					this.SendPropertyChanged("tmpl_guid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_original_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> original_qty
		{
			get
			{
				return this._original_qty;
			}
			set
			{
				if ((this._original_qty != value))
				{
					this.SendPropertyChanging();
					this._original_qty = value;
					this.SendPropertyChanged("original_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rqmt_rem_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> rqmt_rem_qty
		{
			get
			{
				return this._rqmt_rem_qty;
			}
			set
			{
				if ((this._rqmt_rem_qty != value))
				{
					this.SendPropertyChanging();
					this._rqmt_rem_qty = value;
					this.SendPropertyChanged("rqmt_rem_qty");
				}
			}
		}
		
		/// <summary>
		/// The audit columns are ordinary nullable values. Nothing in this class fills them, so
		/// they stay as the caller sets them.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_intg_type", DbType="VarChar(7)")]
		public string intg_type
		{
			get
			{
				return this._intg_type;
			}
			set
			{
				if ((this._intg_type != value))
				{
					this.SendPropertyChanging();
					this._intg_type = value;
					this.SendPropertyChanged("intg_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status_reviewer", DbType="Int")]
		public System.Nullable<int> status_reviewer
		{
			get
			{
				return this._status_reviewer;
			}
			set
			{
				if ((this._status_reviewer != value))
				{
					this.SendPropertyChanging();
					this._status_reviewer = value;
					this.SendPropertyChanged("status_reviewer");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL like the other flag columns; a new row carries null here until it is assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_intg_wbs", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string intg_wbs
		{
			get
			{
				return this._intg_wbs;
			}
			set
			{
				if ((this._intg_wbs != value))
				{
					this.SendPropertyChanging();
					this._intg_wbs = value;
					this.SendPropertyChanged("intg_wbs");
				}
			}
		}
		
		/// <summary>
		/// Tasks whose wbs_id equals this row's wbs_id. The setter copies the given items into the
		/// existing set through Assign, so the hooks from the constructor stay attached.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJWB_TASK", Storage="_TASKs", ThisKey="wbs_id", OtherKey="wbs_id")]
		public EntitySet<TASK> TASKs
		{
			get
			{
				return this._TASKs;
			}
			set
			{
				this._TASKs.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as the holder of the key: proj_id here refers to the
		/// parent's proj_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_PROJWB", Storage="_PROJECT", ThisKey="proj_id", OtherKey="proj_id", IsForeignKey=true)]
		public PROJECT PROJECT
		{
			get
			{
				return this._PROJECT.Entity;
			}
			set
			{
				PROJECT previousValue = this._PROJECT.Entity;
				// Proceeds when the parent changes, or when the reference has never been loaded or
				// assigned. So even assigning null to a fresh row goes through and resets proj_id.
				if (((previousValue != value) 
							|| (this._PROJECT.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the row leaves the old parent's PROJWBs.
						// Any call back into this setter from that collection then finds no
						// previous parent left to remove.
						this._PROJECT.Entity = null;
						previousValue.PROJWBs.Remove(this);
					}
					// The new parent is stored before the row is added to its collection. A call
					// back into this setter with the same parent then finds it already in place.
					this._PROJECT.Entity = value;
					if ((value != null))
					{
						value.PROJWBs.Add(this);
						// The key is copied into the field directly, skipping the proj_id setter,
						// which would throw now that the reference is assigned. Only the PROJECT
						// change event is raised. Example: assigning a project whose proj_id is 42
						// leaves proj_id at 42.
						this._proj_id = value.proj_id;
					}
					else
					{
						// With no parent, the key falls back to 0, the int default.
						this._proj_id = default(int);
					}
					this.SendPropertyChanged("PROJECT");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before any field write; subscribers receive the shared args rather than a
		/// property name.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the write with the changed property's name, using a new args object on each
		/// call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a task is added to TASKs: it marks this row as changing, then points the
		/// task's PROJWB at this row.
		/// </summary>
		private void attach_TASKs(TASK entity)
		{
			this.SendPropertyChanging();
			entity.PROJWB = this;
		}
		
		/// <summary>
		/// Runs when a task leaves TASKs: it marks this row the same way, then clears the task's
		/// PROJWB.
		/// </summary>
		private void detach_TASKs(TASK entity)
		{
			this.SendPropertyChanging();
			entity.PROJWB = null;
		}
	}
}
