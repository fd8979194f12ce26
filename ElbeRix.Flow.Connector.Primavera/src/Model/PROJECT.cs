/*
 * Maps one row of the dbo.PROJECT table onto a LINQ to SQL entity. Each column lives in a private
 * field and is reached through a property whose ColumnAttribute names that field as Storage. Each
 * setter skips values equal to the current one; otherwise it raises PropertyChanging, stores the
 * value, then raises PropertyChanged with the property's name. Four EntitySet collections hold the
 * child TASK, ACTVTYPE, TASKACTV and PROJWB rows joined on proj_id. Their attach and detach
 * callbacks set or clear each child's PROJECT reference, so adding a child to a set also points
 * the child back at this project.
 */
namespace ElbeRix.Flow.Connector.Primavera.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Implementing INotifyPropertyChanging lets a DataContext that tracks this entity listen for
	/// the changing event and copy the original values just before the first edit, instead of
	/// copying every loaded object up front. INotifyPropertyChanged serves other listeners, such as
	/// bindings.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PROJECT")]
	public class PROJECT : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One static instance is shared by every PROJECT and reused for every changing
		/// notification, so no arguments object is allocated per edit. Listeners cannot learn from
		/// it which property is about to change; only the later PropertyChanged event carries the
		/// name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backs the primary key and is the ThisKey of all four associations, so every child set
		/// matches rows on this value. As a plain int it starts at 0 in a new PROJECT until
		/// assigned.
		/// </summary>
		private int _proj_id;
		
		/// <summary>
		/// Non-nullable int for an Int NOT NULL column; a new PROJECT holds 0 here until a value is
		/// set.
		/// </summary>
		private int _fy_start_month_num;
		
		/// <summary>
		/// The string fields from here through _proj_short_name back columns mapped NOT NULL with
		/// CanBeNull=false, yet a new PROJECT leaves them null, so each must be assigned before the
		/// row is inserted.
		/// </summary>
		private string _chng_eff_cmp_pct_flag;
		
		private string _rsrc_self_add_flag;
		
		private string _allow_complete_flag;
		
		private string _rsrc_multi_assign_flag;
		
		private string _checkout_flag;
		
		private string _project_flag;
		
		private string _step_complete_flag;
		
		private string _cost_qty_recalc_flag;
		
		private string _sum_only_flag;
		
		private string _batch_sum_flag;
		
		/// <summary>
		/// Backs a VarChar(2) column, the only two-character limit among the NOT NULL strings; the
		/// other flag fields are single characters.
		/// </summary>
		private string _name_sep_char;
		
		private string _def_complete_pct_type;
		
		/// <summary>
		/// Backs the VarChar(40) NOT NULL short name; nothing in this class checks the length.
		/// </summary>
		private string _proj_short_name;
		
		/// <summary>
		/// The Nullable&lt;int&gt; fields below map to Int columns that allow NULL; null means no
		/// value was read or set, which is distinct from 0.
		/// </summary>
		private System.Nullable<int> _acct_id;
		
		private System.Nullable<int> _orig_proj_id;
		
		private System.Nullable<int> _source_proj_id;
		
		private System.Nullable<int> _base_type_id;
		
		private System.Nullable<int> _clndr_id;
		
		private System.Nullable<int> _sum_base_proj_id;
		
		private System.Nullable<int> _task_code_base;
		
		private System.Nullable<int> _task_code_step;
		
		private System.Nullable<int> _priority_num;
		
		private System.Nullable<int> _wbs_max_sum_level;
		
		private System.Nullable<int> _risk_level;
		
		private System.Nullable<int> _strgy_priority_num;
		
		private System.Nullable<int> _last_checksum;
		
		/// <summary>
		/// Two nullable decimals with different column scales: Decimal(10,2) and Decimal(21,8).
		/// </summary>
		private System.Nullable<decimal> _critical_drtn_hr_cnt;
		
		private System.Nullable<decimal> _def_cost_per_qty;
		
		/// <summary>
		/// Nullable DateTime fields map to DateTime columns that allow NULL; null stands for a
		/// missing date.
		/// </summary>
		private System.Nullable<System.DateTime> _last_recalc_date;
		
		private System.Nullable<System.DateTime> _plan_start_date;
		
		private System.Nullable<System.DateTime> _plan_end_date;
		
		private System.Nullable<System.DateTime> _scd_end_date;
		
		/// <summary>
		/// The only non-nullable DateTime field. A new PROJECT holds default(DateTime), which lies
		/// below the range of the SQL DateTime type, so it needs a real value before an insert.
		/// </summary>
		private System.DateTime _add_date;
		
		private System.Nullable<System.DateTime> _sum_data_date;
		
		private System.Nullable<System.DateTime> _last_tasksum_date;
		
		private System.Nullable<System.DateTime> _fcst_start_date;
		
		/// <summary>
		/// These strings back VarChar columns without NOT NULL, so null is a valid value here,
		/// unlike the flag fields above.
		/// </summary>
		private string _def_duration_type;
		
		private string _task_code_prefix;
		
		private string _guid;
		
		private string _def_qty_type;
		
		private string _add_by_name;
		
		private string _web_local_root_path;
		
		private string _proj_url;
		
		private string _def_rate_type;
		
		private string _act_this_per_link_flag;
		
		private string _def_task_type;
		
		private string _act_pct_link_flag;
		
		private string _add_act_remain_flag;
		
		private string _critical_path_type;
		
		private string _task_code_prefix_flag;
		
		private string _def_rollup_dates_flag;
		
		private string _rem_target_link_flag;
		
		private string _reset_planned_flag;
		
		private string _allow_neg_act_flag;
		
		/// <summary>
		/// A nullable Int column placed between NOT NULL flag columns; the field order follows the
		/// mapping, not nullability.
		/// </summary>
		private System.Nullable<int> _rsrc_id;
		
		private string _msp_managed_flag;
		
		private string _msp_update_actuals_flag;
		
		private System.Nullable<System.DateTime> _checkout_date;
		
		private System.Nullable<int> _checkout_user_id;
		
		private string _sum_assign_level;
		
		private System.Nullable<int> _last_fin_dates_id;
		
		private string _use_project_baseline_flag;
		
		private System.Nullable<System.DateTime> _last_baseline_update_date;
		
		private string _ts_rsrc_vw_compl_asgn_flag;
		
		private string _ts_rsrc_mark_act_finish_flag;
		
		private string _ts_rsrc_vw_inact_actv_flag;
		
		private System.Nullable<System.DateTime> _update_date;
		
		private string _update_user;
		
		private System.Nullable<System.DateTime> _create_date;
		
		private string _create_user;
		
		private System.Nullable<int> _delete_session_id;
		
		private System.Nullable<System.DateTime> _delete_date;
		
		private string _cr_external_key;
		
		private System.Nullable<System.DateTime> _apply_actuals_date;
		
		private string _intg_proj_type;
		
		private string _description;
		
		private System.Nullable<int> _matrix_id;
		
		private System.Nullable<int> _location_id;
		
		private System.Nullable<System.DateTime> _px_last_update_date;
		
		private System.Nullable<decimal> _px_priority;
		
		private System.Nullable<System.DateTime> _px_next_date;
		
		private string _px_enable_publication_flag;
		
		private System.Nullable<System.DateTime> _last_level_date;
		
		private System.Nullable<System.DateTime> _last_schedule_date;
		
		private System.Nullable<System.DateTime> _px_safety_date;
		
		private string _control_updates_flag;
		
		private string _hist_interval;
		
		private string _hist_level;
		
		/// <summary>
		/// Child collections, one per association. They are created once in the constructor and
		/// never replaced, so the properties always return a non-null set.
		/// </summary>
		private EntitySet<TASK> _TASKs;
		
		private EntitySet<ACTVTYPE> _ACTVTYPEs;
		
		private EntitySet<TASKACTV> _TASKACTVs;
		
		private EntitySet<PROJWB> _PROJWBs;
		
		/// <summary>
		/// Builds the four child sets before any property can be read, so callers never see a null
		/// collection.
		/// </summary>
		public PROJECT()
		{
			// Each set gets an add callback and a remove callback bound to this instance. Adding a
			// TASK to TASKs runs attach_TASKs, which points the TASK back to this PROJECT;
			// removing it runs detach_TASKs. The other three sets repeat the pattern.
			this._TASKs = new EntitySet<TASK>(new Action<TASK>(this.attach_TASKs), new Action<TASK>(this.detach_TASKs));
			this._ACTVTYPEs = new EntitySet<ACTVTYPE>(new Action<ACTVTYPE>(this.attach_ACTVTYPEs), new Action<ACTVTYPE>(this.detach_ACTVTYPEs));
			this._TASKACTVs = new EntitySet<TASKACTV>(new Action<TASKACTV>(this.attach_TASKACTVs), new Action<TASKACTV>(this.detach_TASKACTVs));
			this._PROJWBs = new EntitySet<PROJWB>(new Action<PROJWB>(this.attach_PROJWBs), new Action<PROJWB>(this.detach_PROJWBs));
		}
		
		/// <summary>
		/// IsPrimaryKey makes proj_id the identity a DataContext uses for this row, and the key
		/// each association joins from.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_id", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int proj_id
		{
			get
			{
				return this._proj_id;
			}
			set
			{
				// Plain int comparison: setting 42 when the field already holds 42 raises no
				// events and changes nothing.
				if ((this._proj_id != value))
				{
					// Changing is raised while the field still holds the old value, so a tracker
					// can copy the original state; Changed follows the store, so its listeners
					// read the new value.
					this.SendPropertyChanging();
					this._proj_id = value;
					// The name passed must match the property name exactly, since listeners
					// identify the changed property by this string.
					this.SendPropertyChanged("proj_id");
				}
			}
		}
		
		/// <summary>
		/// Int NOT NULL, stored as given; the setter checks no range, so 0 or 13 is accepted just
		/// like 1 through 12.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fy_start_month_num", DbType="Int NOT NULL")]
		public int fy_start_month_num
		{
			get
			{
				return this._fy_start_month_num;
			}
			set
			{
				// Same guard as proj_id; a new PROJECT starts at 0, so assigning 0 first raises
				// nothing.
				if ((this._fy_start_month_num != value))
				{
					this.SendPropertyChanging();
					this._fy_start_month_num = value;
					this.SendPropertyChanged("fy_start_month_num");
				}
			}
		}
		
		/// <summary>
		/// A VarChar(1) NOT NULL column. The setter checks neither length nor content, so "YES" is
		/// stored here and only the database sees the one-character limit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_chng_eff_cmp_pct_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string chng_eff_cmp_pct_flag
		{
			get
			{
				return this._chng_eff_cmp_pct_flag;
			}
			set
			{
				// String inequality is ordinal and case-sensitive: changing "y" to "Y" counts as a
				// change and raises both events, while assigning an equal string does not.
				if ((this._chng_eff_cmp_pct_flag != value))
				{
					this.SendPropertyChanging();
					this._chng_eff_cmp_pct_flag = value;
					this.SendPropertyChanged("chng_eff_cmp_pct_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rsrc_self_add_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string rsrc_self_add_flag
		{
			get
			{
				return this._rsrc_self_add_flag;
			}
			set
			{
				// Assigning null to a field that is already null is no change, so no events are
				// raised.
				if ((this._rsrc_self_add_flag != value))
				{
					this.SendPropertyChanging();
					this._rsrc_self_add_flag = value;
					this.SendPropertyChanged("rsrc_self_add_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_allow_complete_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string allow_complete_flag
		{
			get
			{
				return this._allow_complete_flag;
			}
			set
			{
				if ((this._allow_complete_flag != value))
				{
					this.SendPropertyChanging();
					this._allow_complete_flag = value;
					this.SendPropertyChanged("allow_complete_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rsrc_multi_assign_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string rsrc_multi_assign_flag
		{
			get
			{
				return this._rsrc_multi_assign_flag;
			}
			set
			{
				if ((this._rsrc_multi_assign_flag != value))
				{
					this.SendPropertyChanging();
					this._rsrc_multi_assign_flag = value;
					this.SendPropertyChanged("rsrc_multi_assign_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_checkout_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string checkout_flag
		{
			get
			{
				return this._checkout_flag;
			}
			set
			{
				if ((this._checkout_flag != value))
				{
					this.SendPropertyChanging();
					this._checkout_flag = value;
					this.SendPropertyChanged("checkout_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_project_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string project_flag
		{
			get
			{
				return this._project_flag;
			}
			set
			{
				if ((this._project_flag != value))
				{
					this.SendPropertyChanging();
					this._project_flag = value;
					this.SendPropertyChanged("project_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_step_complete_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string step_complete_flag
		{
			get
			{
				return this._step_complete_flag;
			}
			set
			{
				if ((this._step_complete_flag != value))
				{
					this.SendPropertyChanging();
					this._step_complete_flag = value;
					this.SendPropertyChanged("step_complete_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cost_qty_recalc_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string cost_qty_recalc_flag
		{
			get
			{
				return this._cost_qty_recalc_flag;
			}
			set
			{
				if ((this._cost_qty_recalc_flag != value))
				{
					this.SendPropertyChanging();
					this._cost_qty_recalc_flag = value;
					this.SendPropertyChanged("cost_qty_recalc_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sum_only_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string sum_only_flag
		{
			get
			{
				return this._sum_only_flag;
			}
			set
			{
				if ((this._sum_only_flag != value))
				{
					this.SendPropertyChanging();
					this._sum_only_flag = value;
					this.SendPropertyChanged("sum_only_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_batch_sum_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string batch_sum_flag
		{
			get
			{
				return this._batch_sum_flag;
			}
			set
			{
				if ((this._batch_sum_flag != value))
				{
					this.SendPropertyChanging();
					this._batch_sum_flag = value;
					this.SendPropertyChanged("batch_sum_flag");
				}
			}
		}
		
		/// <summary>
		/// VarChar(2) NOT NULL: up to two characters fit the column, but the setter accepts any
		/// length or null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_name_sep_char", DbType="VarChar(2) NOT NULL", CanBeNull=false)]
		public string name_sep_char
		{
			get
			{
				return this._name_sep_char;
			}
			set
			{
				if ((this._name_sep_char != value))
				{
					this.SendPropertyChanging();
					this._name_sep_char = value;
					this.SendPropertyChanged("name_sep_char");
				}
			}
		}
		
		/// <summary>
		/// VarChar(10) NOT NULL; the class keeps no list of allowed values, so any string passes
		/// the setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_complete_pct_type", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string def_complete_pct_type
		{
			get
			{
				return this._def_complete_pct_type;
			}
			set
			{
				if ((this._def_complete_pct_type != value))
				{
					this.SendPropertyChanging();
					this._def_complete_pct_type = value;
					this.SendPropertyChanged("def_complete_pct_type");
				}
			}
		}
		
		/// <summary>
		/// VarChar(40) NOT NULL. A 41-character name is stored in the field and only fails against
		/// the column width when written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_short_name", DbType="VarChar(40) NOT NULL", CanBeNull=false)]
		public string proj_short_name
		{
			get
			{
				return this._proj_short_name;
			}
			set
			{
				if ((this._proj_short_name != value))
				{
					this.SendPropertyChanging();
					this._proj_short_name = value;
					this.SendPropertyChanged("proj_short_name");
				}
			}
		}
		
		/// <summary>
		/// Nullable Int column; both null and any int are accepted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_acct_id", DbType="Int")]
		public System.Nullable<int> acct_id
		{
			get
			{
				return this._acct_id;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null to null is equal and raises nothing,
				// null to 5 differs and raises both events, and 5 to null also differs.
				if ((this._acct_id != value))
				{
					this.SendPropertyChanging();
					this._acct_id = value;
					this.SendPropertyChanged("acct_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_orig_proj_id", DbType="Int")]
		public System.Nullable<int> orig_proj_id
		{
			get
			{
				return this._orig_proj_id;
			}
			set
			{
				if ((this._orig_proj_id != value))
				{
					this.SendPropertyChanging();
					this._orig_proj_id = value;
					this.SendPropertyChanged("orig_proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_source_proj_id", DbType="Int")]
		public System.Nullable<int> source_proj_id
		{
			get
			{
				return this._source_proj_id;
			}
			set
			{
				if ((this._source_proj_id != value))
				{
					this.SendPropertyChanging();
					this._source_proj_id = value;
					this.SendPropertyChanged("source_proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_base_type_id", DbType="Int")]
		public System.Nullable<int> base_type_id
		{
			get
			{
				return this._base_type_id;
			}
			set
			{
				if ((this._base_type_id != value))
				{
					this.SendPropertyChanging();
					this._base_type_id = value;
					this.SendPropertyChanged("base_type_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_clndr_id", DbType="Int")]
		public System.Nullable<int> clndr_id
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sum_base_proj_id", DbType="Int")]
		public System.Nullable<int> sum_base_proj_id
		{
			get
			{
				return this._sum_base_proj_id;
			}
			set
			{
				if ((this._sum_base_proj_id != value))
				{
					this.SendPropertyChanging();
					this._sum_base_proj_id = value;
					this.SendPropertyChanged("sum_base_proj_id");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_code_base", DbType="Int")]
		public System.Nullable<int> task_code_base
		{
			get
			{
				return this._task_code_base;
			}
			set
			{
				if ((this._task_code_base != value))
				{
					this.SendPropertyChanging();
					this._task_code_base = value;
					this.SendPropertyChanged("task_code_base");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_code_step", DbType="Int")]
		public System.Nullable<int> task_code_step
		{
			get
			{
				return this._task_code_step;
			}
			set
			{
				if ((this._task_code_step != value))
				{
					this.SendPropertyChanging();
					this._task_code_step = value;
					this.SendPropertyChanged("task_code_step");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_priority_num", DbType="Int")]
		public System.Nullable<int> priority_num
		{
			get
			{
				return this._priority_num;
			}
			set
			{
				if ((this._priority_num != value))
				{
					this.SendPropertyChanging();
					this._priority_num = value;
					this.SendPropertyChanged("priority_num");
				}
			}
		}
		
		/// <summary>
		/// Nullable int with no range check in the setter; negative or zero values are stored as
		/// given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_wbs_max_sum_level", DbType="Int")]
		public System.Nullable<int> wbs_max_sum_level
		{
			get
			{
				return this._wbs_max_sum_level;
			}
			set
			{
				if ((this._wbs_max_sum_level != value))
				{
					this.SendPropertyChanging();
					this._wbs_max_sum_level = value;
					this.SendPropertyChanged("wbs_max_sum_level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_risk_level", DbType="Int")]
		public System.Nullable<int> risk_level
		{
			get
			{
				return this._risk_level;
			}
			set
			{
				if ((this._risk_level != value))
				{
					this.SendPropertyChanging();
					this._risk_level = value;
					this.SendPropertyChanged("risk_level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_strgy_priority_num", DbType="Int")]
		public System.Nullable<int> strgy_priority_num
		{
			get
			{
				return this._strgy_priority_num;
			}
			set
			{
				if ((this._strgy_priority_num != value))
				{
					this.SendPropertyChanging();
					this._strgy_priority_num = value;
					this.SendPropertyChanged("strgy_priority_num");
				}
			}
		}
		
		/// <summary>
		/// Held as a plain nullable int; this class never computes or checks it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_checksum", DbType="Int")]
		public System.Nullable<int> last_checksum
		{
			get
			{
				return this._last_checksum;
			}
			set
			{
				if ((this._last_checksum != value))
				{
					this.SendPropertyChanging();
					this._last_checksum = value;
					this.SendPropertyChanged("last_checksum");
				}
			}
		}
		
		/// <summary>
		/// Decimal(10,2) allows at most eight digits before the point and two after, so 99999999.99
		/// is the largest value that fits; the setter itself does not limit it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_critical_drtn_hr_cnt", DbType="Decimal(10,2)")]
		public System.Nullable<decimal> critical_drtn_hr_cnt
		{
			get
			{
				return this._critical_drtn_hr_cnt;
			}
			set
			{
				// Decimal equality ignores scale: changing 1.5m to 1.50m compares equal, so no
				// event fires and the field keeps 1.5m.
				if ((this._critical_drtn_hr_cnt != value))
				{
					this.SendPropertyChanging();
					this._critical_drtn_hr_cnt = value;
					this.SendPropertyChanged("critical_drtn_hr_cnt");
				}
			}
		}
		
		/// <summary>
		/// Decimal(21,8) keeps eight fractional digits, so a value such as 0.123456789 has more
		/// places than the column holds; the field keeps it as given until it is written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_cost_per_qty", DbType="Decimal(21,8)")]
		public System.Nullable<decimal> def_cost_per_qty
		{
			get
			{
				return this._def_cost_per_qty;
			}
			set
			{
				if ((this._def_cost_per_qty != value))
				{
					this.SendPropertyChanging();
					this._def_cost_per_qty = value;
					this.SendPropertyChanged("def_cost_per_qty");
				}
			}
		}
		
		/// <summary>
		/// Nullable DateTime column; null marks a missing date.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_recalc_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> last_recalc_date
		{
			get
			{
				return this._last_recalc_date;
			}
			set
			{
				// DateTime equality compares ticks only and ignores Kind, so a new value that
				// differs only in Kind (Utc versus Local) counts as equal and is not stored.
				if ((this._last_recalc_date != value))
				{
					this.SendPropertyChanging();
					this._last_recalc_date = value;
					this.SendPropertyChanged("last_recalc_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_plan_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> plan_start_date
		{
			get
			{
				return this._plan_start_date;
			}
			set
			{
				if ((this._plan_start_date != value))
				{
					this.SendPropertyChanging();
					this._plan_start_date = value;
					this.SendPropertyChanged("plan_start_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_plan_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> plan_end_date
		{
			get
			{
				return this._plan_end_date;
			}
			set
			{
				if ((this._plan_end_date != value))
				{
					this.SendPropertyChanging();
					this._plan_end_date = value;
					this.SendPropertyChanged("plan_end_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_scd_end_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> scd_end_date
		{
			get
			{
				return this._scd_end_date;
			}
			set
			{
				if ((this._scd_end_date != value))
				{
					this.SendPropertyChanging();
					this._scd_end_date = value;
					this.SendPropertyChanged("scd_end_date");
				}
			}
		}
		
		/// <summary>
		/// DateTime NOT NULL mapped to a non-nullable DateTime, so null cannot reach this property;
		/// the default value must be replaced before an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_add_date", DbType="DateTime NOT NULL")]
		public System.DateTime add_date
		{
			get
			{
				return this._add_date;
			}
			set
			{
				// Compares two non-nullable DateTime values by ticks; default(DateTime) compared
				// with itself is equal, so assigning it to a new PROJECT raises nothing.
				if ((this._add_date != value))
				{
					this.SendPropertyChanging();
					this._add_date = value;
					this.SendPropertyChanged("add_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sum_data_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> sum_data_date
		{
			get
			{
				return this._sum_data_date;
			}
			set
			{
				if ((this._sum_data_date != value))
				{
					this.SendPropertyChanging();
					this._sum_data_date = value;
					this.SendPropertyChanged("sum_data_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_tasksum_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> last_tasksum_date
		{
			get
			{
				return this._last_tasksum_date;
			}
			set
			{
				if ((this._last_tasksum_date != value))
				{
					this.SendPropertyChanging();
					this._last_tasksum_date = value;
					this.SendPropertyChanged("last_tasksum_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fcst_start_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> fcst_start_date
		{
			get
			{
				return this._fcst_start_date;
			}
			set
			{
				if ((this._fcst_start_date != value))
				{
					this.SendPropertyChanging();
					this._fcst_start_date = value;
					this.SendPropertyChanged("fcst_start_date");
				}
			}
		}
		
		/// <summary>
		/// VarChar(12) without NOT NULL, so null is valid here and the setter stores it like any
		/// string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_duration_type", DbType="VarChar(12)")]
		public string def_duration_type
		{
			get
			{
				return this._def_duration_type;
			}
			set
			{
				if ((this._def_duration_type != value))
				{
					this.SendPropertyChanging();
					this._def_duration_type = value;
					this.SendPropertyChanged("def_duration_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_code_prefix", DbType="VarChar(20)")]
		public string task_code_prefix
		{
			get
			{
				return this._task_code_prefix;
			}
			set
			{
				if ((this._task_code_prefix != value))
				{
					this.SendPropertyChanging();
					this._task_code_prefix = value;
					this.SendPropertyChanged("task_code_prefix");
				}
			}
		}
		
		/// <summary>
		/// A VarChar(22) text column held as a string, not a System.Guid; it is compared and stored
		/// as plain text with no format check.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_qty_type", DbType="VarChar(24)")]
		public string def_qty_type
		{
			get
			{
				return this._def_qty_type;
			}
			set
			{
				if ((this._def_qty_type != value))
				{
					this.SendPropertyChanging();
					this._def_qty_type = value;
					this.SendPropertyChanged("def_qty_type");
				}
			}
		}
		
		/// <summary>
		/// VarChar(255) text that this class only stores; it never fills it in itself.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_add_by_name", DbType="VarChar(255)")]
		public string add_by_name
		{
			get
			{
				return this._add_by_name;
			}
			set
			{
				if ((this._add_by_name != value))
				{
					this.SendPropertyChanging();
					this._add_by_name = value;
					this.SendPropertyChanged("add_by_name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_web_local_root_path", DbType="VarChar(120)")]
		public string web_local_root_path
		{
			get
			{
				return this._web_local_root_path;
			}
			set
			{
				if ((this._web_local_root_path != value))
				{
					this.SendPropertyChanging();
					this._web_local_root_path = value;
					this.SendPropertyChanged("web_local_root_path");
				}
			}
		}
		
		/// <summary>
		/// VarChar(200), nullable; the setter does not parse or check the text.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_proj_url", DbType="VarChar(200)")]
		public string proj_url
		{
			get
			{
				return this._proj_url;
			}
			set
			{
				if ((this._proj_url != value))
				{
					this.SendPropertyChanging();
					this._proj_url = value;
					this.SendPropertyChanged("proj_url");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_rate_type", DbType="VarChar(14)")]
		public string def_rate_type
		{
			get
			{
				return this._def_rate_type;
			}
			set
			{
				if ((this._def_rate_type != value))
				{
					this.SendPropertyChanging();
					this._def_rate_type = value;
					this.SendPropertyChanged("def_rate_type");
				}
			}
		}
		
		/// <summary>
		/// Back to a NOT NULL single-character flag with CanBeNull=false, although it sits between
		/// nullable strings in the class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_this_per_link_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string act_this_per_link_flag
		{
			get
			{
				return this._act_this_per_link_flag;
			}
			set
			{
				if ((this._act_this_per_link_flag != value))
				{
					this.SendPropertyChanging();
					this._act_this_per_link_flag = value;
					this.SendPropertyChanged("act_this_per_link_flag");
				}
			}
		}
		
		/// <summary>
		/// VarChar(12) NOT NULL, unlike def_duration_type of the same width, which allows null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_task_type", DbType="VarChar(12) NOT NULL", CanBeNull=false)]
		public string def_task_type
		{
			get
			{
				return this._def_task_type;
			}
			set
			{
				if ((this._def_task_type != value))
				{
					this.SendPropertyChanging();
					this._def_task_type = value;
					this.SendPropertyChanged("def_task_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_act_pct_link_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string act_pct_link_flag
		{
			get
			{
				return this._act_pct_link_flag;
			}
			set
			{
				if ((this._act_pct_link_flag != value))
				{
					this.SendPropertyChanging();
					this._act_pct_link_flag = value;
					this.SendPropertyChanged("act_pct_link_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_add_act_remain_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string add_act_remain_flag
		{
			get
			{
				return this._add_act_remain_flag;
			}
			set
			{
				if ((this._add_act_remain_flag != value))
				{
					this.SendPropertyChanging();
					this._add_act_remain_flag = value;
					this.SendPropertyChanged("add_act_remain_flag");
				}
			}
		}
		
		/// <summary>
		/// VarChar(12) NOT NULL; any string is accepted by the setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_critical_path_type", DbType="VarChar(12) NOT NULL", CanBeNull=false)]
		public string critical_path_type
		{
			get
			{
				return this._critical_path_type;
			}
			set
			{
				if ((this._critical_path_type != value))
				{
					this.SendPropertyChanging();
					this._critical_path_type = value;
					this.SendPropertyChanged("critical_path_type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_task_code_prefix_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string task_code_prefix_flag
		{
			get
			{
				return this._task_code_prefix_flag;
			}
			set
			{
				if ((this._task_code_prefix_flag != value))
				{
					this.SendPropertyChanging();
					this._task_code_prefix_flag = value;
					this.SendPropertyChanged("task_code_prefix_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_def_rollup_dates_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string def_rollup_dates_flag
		{
			get
			{
				return this._def_rollup_dates_flag;
			}
			set
			{
				if ((this._def_rollup_dates_flag != value))
				{
					this.SendPropertyChanging();
					this._def_rollup_dates_flag = value;
					this.SendPropertyChanged("def_rollup_dates_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_rem_target_link_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string rem_target_link_flag
		{
			get
			{
				return this._rem_target_link_flag;
			}
			set
			{
				if ((this._rem_target_link_flag != value))
				{
					this.SendPropertyChanging();
					this._rem_target_link_flag = value;
					this.SendPropertyChanged("rem_target_link_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_reset_planned_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string reset_planned_flag
		{
			get
			{
				return this._reset_planned_flag;
			}
			set
			{
				if ((this._reset_planned_flag != value))
				{
					this.SendPropertyChanging();
					this._reset_planned_flag = value;
					this.SendPropertyChanged("reset_planned_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_allow_neg_act_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string allow_neg_act_flag
		{
			get
			{
				return this._allow_neg_act_flag;
			}
			set
			{
				if ((this._allow_neg_act_flag != value))
				{
					this.SendPropertyChanging();
					this._allow_neg_act_flag = value;
					this.SendPropertyChanged("allow_neg_act_flag");
				}
			}
		}
		
		/// <summary>
		/// Nullable Int column; null and 0 are different values to the comparison in the setter.
		/// </summary>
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
		
		/// <summary>
		/// Single-character NOT NULL flag; a new PROJECT leaves it null until assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_msp_managed_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string msp_managed_flag
		{
			get
			{
				return this._msp_managed_flag;
			}
			set
			{
				if ((this._msp_managed_flag != value))
				{
					this.SendPropertyChanging();
					this._msp_managed_flag = value;
					this.SendPropertyChanged("msp_managed_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_msp_update_actuals_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string msp_update_actuals_flag
		{
			get
			{
				return this._msp_update_actuals_flag;
			}
			set
			{
				if ((this._msp_update_actuals_flag != value))
				{
					this.SendPropertyChanging();
					this._msp_update_actuals_flag = value;
					this.SendPropertyChanged("msp_update_actuals_flag");
				}
			}
		}
		
		/// <summary>
		/// checkout_date, checkout_user_id and checkout_flag are separate properties; nothing in
		/// this class keeps them consistent, so setting one leaves the others as they were.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_checkout_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> checkout_date
		{
			get
			{
				return this._checkout_date;
			}
			set
			{
				if ((this._checkout_date != value))
				{
					this.SendPropertyChanging();
					this._checkout_date = value;
					this.SendPropertyChanged("checkout_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_checkout_user_id", DbType="Int")]
		public System.Nullable<int> checkout_user_id
		{
			get
			{
				return this._checkout_user_id;
			}
			set
			{
				if ((this._checkout_user_id != value))
				{
					this.SendPropertyChanging();
					this._checkout_user_id = value;
					this.SendPropertyChanged("checkout_user_id");
				}
			}
		}
		
		/// <summary>
		/// VarChar(12), nullable, stored without checks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_sum_assign_level", DbType="VarChar(12)")]
		public string sum_assign_level
		{
			get
			{
				return this._sum_assign_level;
			}
			set
			{
				if ((this._sum_assign_level != value))
				{
					this.SendPropertyChanging();
					this._sum_assign_level = value;
					this.SendPropertyChanged("sum_assign_level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_fin_dates_id", DbType="Int")]
		public System.Nullable<int> last_fin_dates_id
		{
			get
			{
				return this._last_fin_dates_id;
			}
			set
			{
				if ((this._last_fin_dates_id != value))
				{
					this.SendPropertyChanging();
					this._last_fin_dates_id = value;
					this.SendPropertyChanged("last_fin_dates_id");
				}
			}
		}
		
		/// <summary>
		/// Single-character NOT NULL flag; the comparison is case-sensitive like every string
		/// property here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_use_project_baseline_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string use_project_baseline_flag
		{
			get
			{
				return this._use_project_baseline_flag;
			}
			set
			{
				if ((this._use_project_baseline_flag != value))
				{
					this.SendPropertyChanging();
					this._use_project_baseline_flag = value;
					this.SendPropertyChanged("use_project_baseline_flag");
				}
			}
		}
		
		/// <summary>
		/// Nullable DateTime; this class neither sets nor compares it to other dates.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_baseline_update_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> last_baseline_update_date
		{
			get
			{
				return this._last_baseline_update_date;
			}
			set
			{
				if ((this._last_baseline_update_date != value))
				{
					this.SendPropertyChanging();
					this._last_baseline_update_date = value;
					this.SendPropertyChanged("last_baseline_update_date");
				}
			}
		}
		
		/// <summary>
		/// The three ts_rsrc flags below are NOT NULL single-character columns and need values
		/// before an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ts_rsrc_vw_compl_asgn_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string ts_rsrc_vw_compl_asgn_flag
		{
			get
			{
				return this._ts_rsrc_vw_compl_asgn_flag;
			}
			set
			{
				if ((this._ts_rsrc_vw_compl_asgn_flag != value))
				{
					this.SendPropertyChanging();
					this._ts_rsrc_vw_compl_asgn_flag = value;
					this.SendPropertyChanged("ts_rsrc_vw_compl_asgn_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ts_rsrc_mark_act_finish_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string ts_rsrc_mark_act_finish_flag
		{
			get
			{
				return this._ts_rsrc_mark_act_finish_flag;
			}
			set
			{
				if ((this._ts_rsrc_mark_act_finish_flag != value))
				{
					this.SendPropertyChanging();
					this._ts_rsrc_mark_act_finish_flag = value;
					this.SendPropertyChanged("ts_rsrc_mark_act_finish_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ts_rsrc_vw_inact_actv_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string ts_rsrc_vw_inact_actv_flag
		{
			get
			{
				return this._ts_rsrc_vw_inact_actv_flag;
			}
			set
			{
				if ((this._ts_rsrc_vw_inact_actv_flag != value))
				{
					this.SendPropertyChanging();
					this._ts_rsrc_vw_inact_actv_flag = value;
					this.SendPropertyChanged("ts_rsrc_vw_inact_actv_flag");
				}
			}
		}
		
		/// <summary>
		/// update_date and update_user are not filled in automatically by this class; a caller must
		/// set them for them to change.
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
		
		/// <summary>
		/// create_date is nullable, unlike add_date, which is NOT NULL.
		/// </summary>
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
		/// delete_session_id and delete_date are plain nullable values here; this class does not
		/// act on them.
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
		/// The widest text column in the row, VarChar(4000); the setter still checks no length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cr_external_key", DbType="VarChar(4000)")]
		public string cr_external_key
		{
			get
			{
				return this._cr_external_key;
			}
			set
			{
				if ((this._cr_external_key != value))
				{
					this.SendPropertyChanging();
					this._cr_external_key = value;
					this.SendPropertyChanged("cr_external_key");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_apply_actuals_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> apply_actuals_date
		{
			get
			{
				return this._apply_actuals_date;
			}
			set
			{
				if ((this._apply_actuals_date != value))
				{
					this.SendPropertyChanging();
					this._apply_actuals_date = value;
					this.SendPropertyChanged("apply_actuals_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_intg_proj_type", DbType="VarChar(7)")]
		public string intg_proj_type
		{
			get
			{
				return this._intg_proj_type;
			}
			set
			{
				if ((this._intg_proj_type != value))
				{
					this.SendPropertyChanging();
					this._intg_proj_type = value;
					this.SendPropertyChanged("intg_proj_type");
				}
			}
		}
		
		/// <summary>
		/// VarChar(500) text, nullable, with no length check in the setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_description", DbType="VarChar(500)")]
		public string description
		{
			get
			{
				return this._description;
			}
			set
			{
				if ((this._description != value))
				{
					this.SendPropertyChanging();
					this._description = value;
					this.SendPropertyChanged("description");
				}
			}
		}
		
		/// <summary>
		/// Nullable Int column stored as given.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_matrix_id", DbType="Int")]
		public System.Nullable<int> matrix_id
		{
			get
			{
				return this._matrix_id;
			}
			set
			{
				if ((this._matrix_id != value))
				{
					this.SendPropertyChanging();
					this._matrix_id = value;
					this.SendPropertyChanged("matrix_id");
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
		
		/// <summary>
		/// Nullable DateTime; null and any date are both accepted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_px_last_update_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> px_last_update_date
		{
			get
			{
				return this._px_last_update_date;
			}
			set
			{
				if ((this._px_last_update_date != value))
				{
					this.SendPropertyChanging();
					this._px_last_update_date = value;
					this.SendPropertyChanged("px_last_update_date");
				}
			}
		}
		
		/// <summary>
		/// Decimal(28,10) leaves eighteen digits before the point and ten after; like the other
		/// decimals, 2.5m and 2.50m compare equal and raise nothing.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_px_priority", DbType="Decimal(28,10)")]
		public System.Nullable<decimal> px_priority
		{
			get
			{
				return this._px_priority;
			}
			set
			{
				if ((this._px_priority != value))
				{
					this.SendPropertyChanging();
					this._px_priority = value;
					this.SendPropertyChanged("px_priority");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_px_next_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> px_next_date
		{
			get
			{
				return this._px_next_date;
			}
			set
			{
				if ((this._px_next_date != value))
				{
					this.SendPropertyChanging();
					this._px_next_date = value;
					this.SendPropertyChanged("px_next_date");
				}
			}
		}
		
		/// <summary>
		/// A NOT NULL flag among nullable px columns; it needs a value before an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_px_enable_publication_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
		public string px_enable_publication_flag
		{
			get
			{
				return this._px_enable_publication_flag;
			}
			set
			{
				if ((this._px_enable_publication_flag != value))
				{
					this.SendPropertyChanging();
					this._px_enable_publication_flag = value;
					this.SendPropertyChanged("px_enable_publication_flag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_level_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> last_level_date
		{
			get
			{
				return this._last_level_date;
			}
			set
			{
				if ((this._last_level_date != value))
				{
					this.SendPropertyChanging();
					this._last_level_date = value;
					this.SendPropertyChanged("last_level_date");
				}
			}
		}
		
		/// <summary>
		/// Nullable DateTime stored with the same guard as the other date columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_last_schedule_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> last_schedule_date
		{
			get
			{
				return this._last_schedule_date;
			}
			set
			{
				if ((this._last_schedule_date != value))
				{
					this.SendPropertyChanging();
					this._last_schedule_date = value;
					this.SendPropertyChanged("last_schedule_date");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_px_safety_date", DbType="DateTime")]
		public System.Nullable<System.DateTime> px_safety_date
		{
			get
			{
				return this._px_safety_date;
			}
			set
			{
				if ((this._px_safety_date != value))
				{
					this.SendPropertyChanging();
					this._px_safety_date = value;
					this.SendPropertyChanged("px_safety_date");
				}
			}
		}
		
		/// <summary>
		/// Single-character NOT NULL flag.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_control_updates_flag", DbType="VarChar(1) NOT NULL", CanBeNull=false)]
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
		
		/// <summary>
		/// VarChar(25) NOT NULL; a new PROJECT leaves it null until assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_hist_interval", DbType="VarChar(25) NOT NULL", CanBeNull=false)]
		public string hist_interval
		{
			get
			{
				return this._hist_interval;
			}
			set
			{
				if ((this._hist_interval != value))
				{
					this.SendPropertyChanging();
					this._hist_interval = value;
					this.SendPropertyChanged("hist_interval");
				}
			}
		}
		
		/// <summary>
		/// VarChar(10) NOT NULL, the last scalar column; the associations follow.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_hist_level", DbType="VarChar(10) NOT NULL", CanBeNull=false)]
		public string hist_level
		{
			get
			{
				return this._hist_level;
			}
			set
			{
				if ((this._hist_level != value))
				{
					this.SendPropertyChanging();
					this._hist_level = value;
					this.SendPropertyChanged("hist_level");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link: this set holds each TASK whose proj_id equals this project's proj_id.
		/// When a DataContext with deferred loading produced this PROJECT, the set is filled from
		/// the TASK table on first enumeration.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_TASK", Storage="_TASKs", ThisKey="proj_id", OtherKey="proj_id")]
		public EntitySet<TASK> TASKs
		{
			get
			{
				// Always returns the set built in the constructor, so callers can add or remove
				// children directly.
				return this._TASKs;
			}
			set
			{
				// Assign replaces the set's contents with the given entities instead of swapping
				// the field, so the existing set and its attach and detach callbacks stay in
				// place.
				this._TASKs.Assign(value);
			}
		}
		
		/// <summary>
		/// Same pattern as TASKs, linking ACTVTYPE rows on proj_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_ACTVTYPE", Storage="_ACTVTYPEs", ThisKey="proj_id", OtherKey="proj_id")]
		public EntitySet<ACTVTYPE> ACTVTYPEs
		{
			get
			{
				return this._ACTVTYPEs;
			}
			set
			{
				this._ACTVTYPEs.Assign(value);
			}
		}
		
		/// <summary>
		/// Same pattern, linking TASKACTV rows on proj_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_TASKACTV", Storage="_TASKACTVs", ThisKey="proj_id", OtherKey="proj_id")]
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
		/// Same pattern, linking PROJWB rows on proj_id.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PROJECT_PROJWB", Storage="_PROJWBs", ThisKey="proj_id", OtherKey="proj_id")]
		public EntitySet<PROJWB> PROJWBs
		{
			get
			{
				return this._PROJWBs;
			}
			set
			{
				this._PROJWBs.Assign(value);
			}
		}
		
		/// <summary>
		/// Raised before any column field changes, and by the attach and detach callbacks; it
		/// always carries the shared empty-name arguments.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a column field changes, carrying that property's name; the attach and
		/// detach callbacks do not raise it.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual, so a derived type can change or extend how the changing notice is sent; every
		/// setter and callback routes through here.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// With no subscribers, as for a PROJECT not tracked by a DataContext, the call does
			// nothing.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called only after the field holds the new value, so handlers read the updated property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Unlike the changing event, each call allocates fresh arguments, because each
				// carries a different property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Add callback for TASKs: runs when a TASK enters the set and points that TASK's PROJECT
		/// reference at this instance.
		/// </summary>
		private void attach_TASKs(TASK entity)
		{
			// Raised before the link changes so a tracker records this project as modified; the
			// event carries no property name.
			this.SendPropertyChanging();
			entity.PROJECT = this;
		}
		
		/// <summary>
		/// Remove callback for TASKs: runs when a TASK leaves the set and clears its PROJECT
		/// reference.
		/// </summary>
		private void detach_TASKs(TASK entity)
		{
			this.SendPropertyChanging();
			// Only the child's reference is cleared; this PROJECT and its proj_id stay unchanged.
			entity.PROJECT = null;
		}
		
		/// <summary>
		/// Add callback for ACTVTYPEs, mirroring attach_TASKs for ACTVTYPE children.
		/// </summary>
		private void attach_ACTVTYPEs(ACTVTYPE entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = this;
		}
		
		/// <summary>
		/// Remove callback for ACTVTYPEs; clears the child's PROJECT reference.
		/// </summary>
		private void detach_ACTVTYPEs(ACTVTYPE entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = null;
		}
		
		/// <summary>
		/// Add callback for TASKACTVs, mirroring attach_TASKs.
		/// </summary>
		private void attach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = this;
		}
		
		/// <summary>
		/// Remove callback for TASKACTVs; clears the child's PROJECT reference.
		/// </summary>
		private void detach_TASKACTVs(TASKACTV entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = null;
		}
		
		/// <summary>
		/// Add callback for PROJWBs, mirroring attach_TASKs.
		/// </summary>
		private void attach_PROJWBs(PROJWB entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = this;
		}
		
		/// <summary>
		/// Remove callback for PROJWBs; like the other detach callbacks, it raises PropertyChanging
		/// before clearing the child's PROJECT reference.
		/// </summary>
		private void detach_PROJWBs(PROJWB entity)
		{
			this.SendPropertyChanging();
			entity.PROJECT = null;
		}
	}
}
