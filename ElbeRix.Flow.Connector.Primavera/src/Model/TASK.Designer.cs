namespace ElbeRix.Flow.Connector.Primavera.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TASK")]
	public class TASK : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _task_id;
		
		private int _proj_id;
		
		private int _wbs_id;
		
		private int _clndr_id;
		
		private System.Nullable<decimal> _est_wt;
		
		private decimal _phys_complete_pct;
		
		private string _rev_fdbk_flag;
		
		private string _lock_plan_flag;
		
		private string _auto_compute_act_flag;
		
		private string _complete_pct_type;
		
		private string _task_type;
		
		private string _duration_type;
		
		private string _review_type;
		
		private string _status_code;
		
		private string _task_code;
		
		private string _task_name;

		private System.Nullable<int> _rsrc_id;
		
		private System.Nullable<decimal> _total_float_hr_cnt;
		
		private System.Nullable<decimal> _free_float_hr_cnt;
		
		private System.Nullable<decimal> _remain_drtn_hr_cnt;
		
		private System.Nullable<decimal> _act_work_qty;
		
		private System.Nullable<decimal> _remain_work_qty;
		
		private System.Nullable<decimal> _target_work_qty;
		
		private System.Nullable<decimal> _target_drtn_hr_cnt;
		
		private System.Nullable<decimal> _target_equip_qty;
		
		private System.Nullable<decimal> _act_equip_qty;
		
		private System.Nullable<decimal> _remain_equip_qty;
		
		private System.Nullable<System.DateTime> _cstr_date;
		
		private System.Nullable<System.DateTime> _act_start_date;
		
		private System.Nullable<System.DateTime> _act_end_date;
		
		private System.Nullable<System.DateTime> _late_start_date;
		
		private System.Nullable<System.DateTime> _late_end_date;
		
		private System.Nullable<System.DateTime> _expect_end_date;
		
		private System.Nullable<System.DateTime> _early_start_date;
		
		private System.Nullable<System.DateTime> _early_end_date;
		
		private System.Nullable<System.DateTime> _restart_date;
		
		private System.Nullable<System.DateTime> _reend_date;
		
		private System.Nullable<System.DateTime> _target_start_date;
		
		private System.Nullable<System.DateTime> _target_end_date;
		
		private System.Nullable<System.DateTime> _review_end_date;
		
		private System.Nullable<System.DateTime> _rem_late_start_date;
		
		private System.Nullable<System.DateTime> _rem_late_end_date;
		
		private string _cstr_type;
		
		private string _priority_type;
		
		private string _guid;
		
		private string _tmpl_guid;
		
		private System.Nullable<System.DateTime> _cstr_date2;
		
		private string _cstr_type2;

		private System.Nullable<int> _float_path;

		private System.Nullable<int> _float_path_order;

		private System.Nullable<decimal> _act_this_per_work_qty;

		private System.Nullable<decimal> _act_this_per_equip_qty;
		
		private string _driving_path_flag;

		private System.Nullable<System.DateTime> _suspend_date;

		private System.Nullable<System.DateTime> _resume_date;

		private System.Nullable<System.DateTime> _external_early_start_date;

		private System.Nullable<System.DateTime> _external_late_end_date;

		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;

		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;

		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;

		private System.Nullable<int> _location_id;
		
		private string _control_updates_flag;
		
		private string _starred_flag;
		
		private string _cbs_code;
		
		private EntitySet<CHGTASKPROC> _CHGTASKPROCs;
		
		private EntitySet<TASKACTV> _TASKACTVs;

		private EntityRef<PROJECT> _PROJECT;

		private EntityRef<PROJWB> _PROJWB;

		public TASK()
		{
			this._CHGTASKPROCs = new EntitySet<CHGTASKPROC>(new Action<CHGTASKPROC>(this.attach_CHGTASKPROCs), new Action<CHGTASKPROC>(this.detach_CHGTASKPROCs));
			this._TASKACTVs = new EntitySet<TASKACTV>(new Action<TASKACTV>(this.attach_TASKACTVs), new Action<TASKACTV>(this.detach_TASKACTVs));
			this._PROJECT = default(EntityRef<PROJECT>);
			this._PROJWB = default(EntityRef<PROJWB>);
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_wbs_id", DbType="Int NOT NULL")]
		public int wbs_id
		{
			get
			{
				return this._wbs_id;
			}
			set
			{
				if ((this._wbs_id != value))
				{
					if (this._PROJWB.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._wbs_id = value;
					this.SendPropertyChanged("wbs_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_clndr_id", DbType="Int NOT NULL")]
		public int clndr_id
		{
			get
			{
				return this._clndr_id;
			}
			set
			{
				if ((this._clndr_id != value))
				{
					this.SendPropertyChanging();
					this._clndr_id = value;
					this.SendPropertyChanged("clndr_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_est_wt", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> est_wt
		{
			get
			{
				return this._est_wt;
			}
			set
			{
				if ((this._est_wt != value))
				{
					this.SendPropertyChanging();
					this._est_wt = value;
					this.SendPropertyChanged("est_wt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_phys_complete_pct", DbType="Decimal(10,2) NOT NULL")]
		public decimal phys_complete_pct
		{
			get
			{
				return this._phys_complete_pct;
			}
			set
			{
				if ((this._phys_complete_pct != value))
				{
					this.SendPropertyChanging();
					this._phys_complete_pct = value;
					this.SendPropertyChanged("phys_complete_pct");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rev_fdbk_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string rev_fdbk_flag
		{
			get
			{
				return this._rev_fdbk_flag;
			}
			set
			{
				if ((this._rev_fdbk_flag != value))
				{
					this.SendPropertyChanging();
					this._rev_fdbk_flag = value;
					this.SendPropertyChanged("rev_fdbk_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_lock_plan_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string lock_plan_flag
		{
			get
			{
				return this._lock_plan_flag;
			}
			set
			{
				if ((this._lock_plan_flag != value))
				{
					this.SendPropertyChanging();
					this._lock_plan_flag = value;
					this.SendPropertyChanged("lock_plan_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_auto_compute_act_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string auto_compute_act_flag
		{
			get
			{
				return this._auto_compute_act_flag;
			}
			set
			{
				if ((this._auto_compute_act_flag != value))
				{
					this.SendPropertyChanging();
					this._auto_compute_act_flag = value;
					this.SendPropertyChanged("auto_compute_act_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_complete_pct_type", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string complete_pct_type
		{
			get
			{
				return this._complete_pct_type;
			}
			set
			{
				if ((this._complete_pct_type != value))
				{
					this.SendPropertyChanging();
					this._complete_pct_type = value;
					this.SendPropertyChanged("complete_pct_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_type", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string task_type
		{
			get
			{
				return this._task_type;
			}
			set
			{
				if ((this._task_type != value))
				{
					this.SendPropertyChanging();
					this._task_type = value;
					this.SendPropertyChanged("task_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_duration_type", DbType="VarChar(12) NOT NULL", CanBeNull=false)]
		public string duration_type
		{
			get
			{
				return this._duration_type;
			}
			set
			{
				if ((this._duration_type != value))
				{
					this.SendPropertyChanging();
					this._duration_type = value;
					this.SendPropertyChanged("duration_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_review_type", DbType="VarChar(12) NOT NULL", CanBeNull=false)]
		public string review_type
		{
			get
			{
				return this._review_type;
			}
			set
			{
				if ((this._review_type != value))
				{
					this.SendPropertyChanging();
					this._review_type = value;
					this.SendPropertyChanged("review_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_status_code", DbType="VarChar(12) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_code", DbType="VarChar(40) NOT NULL", CanBeNull=false)]
		public string task_code
		{
			get
			{
				return this._task_code;
			}
			set
			{
				if ((this._task_code != value))
				{
					this.SendPropertyChanging();
					this._task_code = value;
					this.SendPropertyChanged("task_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_name", DbType="VarChar(120) NOT NULL", CanBeNull=false)]
		public string task_name
		{
			get
			{
				return this._task_name;
			}
			set
			{
				if ((this._task_name != value))
				{
					this.SendPropertyChanging();
					this._task_name = value;
					this.SendPropertyChanged("task_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rsrc_id", DbType="Int")]
		public System.Nullable<int> rsrc_id
		{
			get
			{
				return this._rsrc_id;
			}
			set
			{
				if ((this._rsrc_id != value))
				{
					this.SendPropertyChanging();
					this._rsrc_id = value;
					this.SendPropertyChanged("rsrc_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_total_float_hr_cnt", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> total_float_hr_cnt
		{
			get
			{
				return this._total_float_hr_cnt;
			}
			set
			{
				if ((this._total_float_hr_cnt != value))
				{
					this.SendPropertyChanging();
					this._total_float_hr_cnt = value;
					this.SendPropertyChanged("total_float_hr_cnt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_free_float_hr_cnt", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> free_float_hr_cnt
		{
			get
			{
				return this._free_float_hr_cnt;
			}
			set
			{
				if ((this._free_float_hr_cnt != value))
				{
					this.SendPropertyChanging();
					this._free_float_hr_cnt = value;
					this.SendPropertyChanged("free_float_hr_cnt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_remain_drtn_hr_cnt", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> remain_drtn_hr_cnt
		{
			get
			{
				return this._remain_drtn_hr_cnt;
			}
			set
			{
				if ((this._remain_drtn_hr_cnt != value))
				{
					this.SendPropertyChanging();
					this._remain_drtn_hr_cnt = value;
					this.SendPropertyChanged("remain_drtn_hr_cnt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> act_work_qty
		{
			get
			{
				return this._act_work_qty;
			}
			set
			{
				if ((this._act_work_qty != value))
				{
					this.SendPropertyChanging();
					this._act_work_qty = value;
					this.SendPropertyChanged("act_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_remain_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> remain_work_qty
		{
			get
			{
				return this._remain_work_qty;
			}
			set
			{
				if ((this._remain_work_qty != value))
				{
					this.SendPropertyChanging();
					this._remain_work_qty = value;
					this.SendPropertyChanged("remain_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_target_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> target_work_qty
		{
			get
			{
				return this._target_work_qty;
			}
			set
			{
				if ((this._target_work_qty != value))
				{
					this.SendPropertyChanging();
					this._target_work_qty = value;
					this.SendPropertyChanged("target_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_target_drtn_hr_cnt", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> target_drtn_hr_cnt
		{
			get
			{
				return this._target_drtn_hr_cnt;
			}
			set
			{
				if ((this._target_drtn_hr_cnt != value))
				{
					this.SendPropertyChanging();
					this._target_drtn_hr_cnt = value;
					this.SendPropertyChanged("target_drtn_hr_cnt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_target_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> target_equip_qty
		{
			get
			{
				return this._target_equip_qty;
			}
			set
			{
				if ((this._target_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._target_equip_qty = value;
					this.SendPropertyChanged("target_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> act_equip_qty
		{
			get
			{
				return this._act_equip_qty;
			}
			set
			{
				if ((this._act_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._act_equip_qty = value;
					this.SendPropertyChanged("act_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_remain_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> remain_equip_qty
		{
			get
			{
				return this._remain_equip_qty;
			}
			set
			{
				if ((this._remain_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._remain_equip_qty = value;
					this.SendPropertyChanged("remain_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cstr_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> cstr_date
		{
			get
			{
				return this._cstr_date;
			}
			set
			{
				if ((this._cstr_date != value))
				{
					this.SendPropertyChanging();
					this._cstr_date = value;
					this.SendPropertyChanged("cstr_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> act_start_date
		{
			get
			{
				return this._act_start_date;
			}
			set
			{
				if ((this._act_start_date != value))
				{
					this.SendPropertyChanging();
					this._act_start_date = value;
					this.SendPropertyChanged("act_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> act_end_date
		{
			get
			{
				return this._act_end_date;
			}
			set
			{
				if ((this._act_end_date != value))
				{
					this.SendPropertyChanging();
					this._act_end_date = value;
					this.SendPropertyChanged("act_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_late_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> late_start_date
		{
			get
			{
				return this._late_start_date;
			}
			set
			{
				if ((this._late_start_date != value))
				{
					this.SendPropertyChanging();
					this._late_start_date = value;
					this.SendPropertyChanged("late_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_late_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> late_end_date
		{
			get
			{
				return this._late_end_date;
			}
			set
			{
				if ((this._late_end_date != value))
				{
					this.SendPropertyChanging();
					this._late_end_date = value;
					this.SendPropertyChanged("late_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_expect_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> expect_end_date
		{
			get
			{
				return this._expect_end_date;
			}
			set
			{
				if ((this._expect_end_date != value))
				{
					this.SendPropertyChanging();
					this._expect_end_date = value;
					this.SendPropertyChanged("expect_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_early_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> early_start_date
		{
			get
			{
				return this._early_start_date;
			}
			set
			{
				if ((this._early_start_date != value))
				{
					this.SendPropertyChanging();
					this._early_start_date = value;
					this.SendPropertyChanged("early_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_early_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> early_end_date
		{
			get
			{
				return this._early_end_date;
			}
			set
			{
				if ((this._early_end_date != value))
				{
					this.SendPropertyChanging();
					this._early_end_date = value;
					this.SendPropertyChanged("early_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_restart_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> restart_date
		{
			get
			{
				return this._restart_date;
			}
			set
			{
				if ((this._restart_date != value))
				{
					this.SendPropertyChanging();
					this._restart_date = value;
					this.SendPropertyChanged("restart_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reend_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> reend_date
		{
			get
			{
				return this._reend_date;
			}
			set
			{
				if ((this._reend_date != value))
				{
					this.SendPropertyChanging();
					this._reend_date = value;
					this.SendPropertyChanged("reend_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_target_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> target_start_date
		{
			get
			{
				return this._target_start_date;
			}
			set
			{
				if ((this._target_start_date != value))
				{
					this.SendPropertyChanging();
					this._target_start_date = value;
					this.SendPropertyChanged("target_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_target_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> target_end_date
		{
			get
			{
				return this._target_end_date;
			}
			set
			{
				if ((this._target_end_date != value))
				{
					this.SendPropertyChanging();
					this._target_end_date = value;
					this.SendPropertyChanged("target_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_review_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> review_end_date
		{
			get
			{
				return this._review_end_date;
			}
			set
			{
				if ((this._review_end_date != value))
				{
					this.SendPropertyChanging();
					this._review_end_date = value;
					this.SendPropertyChanged("review_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rem_late_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> rem_late_start_date
		{
			get
			{
				return this._rem_late_start_date;
			}
			set
			{
				if ((this._rem_late_start_date != value))
				{
					this.SendPropertyChanging();
					this._rem_late_start_date = value;
					this.SendPropertyChanged("rem_late_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rem_late_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> rem_late_end_date
		{
			get
			{
				return this._rem_late_end_date;
			}
			set
			{
				if ((this._rem_late_end_date != value))
				{
					this.SendPropertyChanging();
					this._rem_late_end_date = value;
					this.SendPropertyChanged("rem_late_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cstr_type", DbType="VarChar(12)")]
		public string cstr_type
		{
			get
			{
				return this._cstr_type;
			}
			set
			{
				if ((this._cstr_type != value))
				{
					this.SendPropertyChanging();
					this._cstr_type = value;
					this.SendPropertyChanged("cstr_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_priority_type", DbType="VarChar(12)")]
		public string priority_type
		{
			get
			{
				return this._priority_type;
			}
			set
			{
				if ((this._priority_type != value))
				{
					this.SendPropertyChanging();
					this._priority_type = value;
					this.SendPropertyChanged("priority_type");
				}
			}
		}
		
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cstr_date2", DbType="DateTime")]
		public System.Nullable<System.DateTime> cstr_date2
		{
			get
			{
				return this._cstr_date2;
			}
			set
			{
				if ((this._cstr_date2 != value))
				{
					this.SendPropertyChanging();
					this._cstr_date2 = value;
					this.SendPropertyChanged("cstr_date2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cstr_type2", DbType="VarChar(12)")]
		public string cstr_type2
		{
			get
			{
				return this._cstr_type2;
			}
			set
			{
				if ((this._cstr_type2 != value))
				{
					this.SendPropertyChanging();
					this._cstr_type2 = value;
					this.SendPropertyChanged("cstr_type2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_float_path", DbType="Int")]
		public System.Nullable<int> float_path
		{
			get
			{
				return this._float_path;
			}
			set
			{
				if ((this._float_path != value))
				{
					this.SendPropertyChanging();
					this._float_path = value;
					this.SendPropertyChanged("float_path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_float_path_order", DbType="Int")]
		public System.Nullable<int> float_path_order
		{
			get
			{
				return this._float_path_order;
			}
			set
			{
				if ((this._float_path_order != value))
				{
					this.SendPropertyChanging();
					this._float_path_order = value;
					this.SendPropertyChanged("float_path_order");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_this_per_work_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> act_this_per_work_qty
		{
			get
			{
				return this._act_this_per_work_qty;
			}
			set
			{
				if ((this._act_this_per_work_qty != value))
				{
					this.SendPropertyChanging();
					this._act_this_per_work_qty = value;
					this.SendPropertyChanged("act_this_per_work_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_this_per_equip_qty", DbType="Decimal(17,6)")]
		public System.Nullable<decimal> act_this_per_equip_qty
		{
			get
			{
				return this._act_this_per_equip_qty;
			}
			set
			{
				if ((this._act_this_per_equip_qty != value))
				{
					this.SendPropertyChanging();
					this._act_this_per_equip_qty = value;
					this.SendPropertyChanged("act_this_per_equip_qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_driving_path_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string driving_path_flag
		{
			get
			{
				return this._driving_path_flag;
			}
			set
			{
				if ((this._driving_path_flag != value))
				{
					this.SendPropertyChanging();
					this._driving_path_flag = value;
					this.SendPropertyChanged("driving_path_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_suspend_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> suspend_date
		{
			get
			{
				return this._suspend_date;
			}
			set
			{
				if ((this._suspend_date != value))
				{
					this.SendPropertyChanging();
					this._suspend_date = value;
					this.SendPropertyChanged("suspend_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_resume_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> resume_date
		{
			get
			{
				return this._resume_date;
			}
			set
			{
				if ((this._resume_date != value))
				{
					this.SendPropertyChanging();
					this._resume_date = value;
					this.SendPropertyChanged("resume_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_external_early_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> external_early_start_date
		{
			get
			{
				return this._external_early_start_date;
			}
			set
			{
				if ((this._external_early_start_date != value))
				{
					this.SendPropertyChanging();
					this._external_early_start_date = value;
					this.SendPropertyChanged("external_early_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_external_late_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> external_late_end_date
		{
			get
			{
				return this._external_late_end_date;
			}
			set
			{
				if ((this._external_late_end_date != value))
				{
					this.SendPropertyChanging();
					this._external_late_end_date = value;
					this.SendPropertyChanged("external_late_end_date");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_location_id", DbType="Int")]
		public System.Nullable<int> location_id
		{
			get
			{
				return this._location_id;
			}
			set
			{
				if ((this._location_id != value))
				{
					this.SendPropertyChanging();
					this._location_id = value;
					this.SendPropertyChanged("location_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_control_updates_flag", DbType="VarChar(1)")]
		public string control_updates_flag
		{
			get
			{
				return this._control_updates_flag;
			}
			set
			{
				if ((this._control_updates_flag != value))
				{
					this.SendPropertyChanging();
					this._control_updates_flag = value;
					this.SendPropertyChanged("control_updates_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_starred_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string starred_flag
		{
			get
			{
				return this._starred_flag;
			}
			set
			{
				if ((this._starred_flag != value))
				{
					this.SendPropertyChanging();
					this._starred_flag = value;
					this.SendPropertyChanged("starred_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cbs_code", DbType="VarChar(120)")]
		public string cbs_code
		{
			get
			{
				return this._cbs_code;
			}
			set
			{
				if ((this._cbs_code != value))
				{
					this.SendPropertyChanging();
					this._cbs_code = value;
					this.SendPropertyChanged("cbs_code");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TASK_CHGTASKPROC", Storage="_CHGTASKPROCs", ThisKey="task_id", OtherKey="task_id")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TASK_TASKACTV", Storage="_TASKACTVs", ThisKey="task_id", OtherKey="task_id")]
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

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_TASK", Storage="_PROJECT", ThisKey="proj_id", OtherKey="proj_id", IsForeignKey=true)]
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
						previousValue.TASKs.Remove(this);
					}
					this._PROJECT.Entity = value;
					if ((value != null))
					{
						value.TASKs.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJWB_TASK", Storage="_PROJWB", ThisKey="wbs_id", OtherKey="wbs_id", IsForeignKey=true)]
		public PROJWB PROJWB
		{
			get
			{
				return this._PROJWB.Entity;
			}
			set
			{
				PROJWB previousValue = this._PROJWB.Entity;
				if (((previousValue != value) 
							|| (this._PROJWB.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._PROJWB.Entity = null;
						previousValue.TASKs.Remove(this);
					}
					this._PROJWB.Entity = value;
					if ((value != null))
					{
						value.TASKs.Add(this);
						this._wbs_id = value.wbs_id;
					}
					else
					{
						this._wbs_id = default(int);
					}
					this.SendPropertyChanged("PROJWB");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
		
		private void attach_CHGTASKPROCs(CHGTASKPROC entity)
		{
			this.SendPropertyChanging();
			entity.TASK = this;
		}
		
		private void detach_CHGTASKPROCs(CHGTASKPROC entity)
		{
			this.SendPropertyChanging();
			entity.TASK = null;
		}
		
		private void attach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.TASK = this;
		}
		
		private void detach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.TASK = null;
		}
	}
}
