#pragma warning disable 1591

namespace ElbeRix.Flow.Connector.Primavera.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="PMDB")]
	public partial class PMDBContextDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		partial void OnCreated();

    public PMDBContextDataContext() : 
				base(ElbeRix.Flow.Connector.Primavera.Properties.Settings.Default.PMDBConnectionString1, mappingSource)
		{
			OnCreated();
		}
		
		public PMDBContextDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PMDBContextDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PMDBContextDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PMDBContextDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

    public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.CHGHEAD> CHGHEADs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.CHGHEAD>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.CHGUDFVALUE> CHGUDFVALUEs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.CHGUDFVALUE>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.TASK> TASKs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.TASK>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.CHGTASK> CHGTASKs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.CHGTASK>();
			}
		}

    public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.CHGTASKPROC> CHGTASKPROCs
    {
      get
      {
        return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.CHGTASKPROC>();
      }
    }

    public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.ACTVCODE> ACTVCODEs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.ACTVCODE>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.ACTVTYPE> ACTVTYPEs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.ACTVTYPE>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.ACTVCODEX> ACTVCODEXes
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.ACTVCODEX>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.TASKACTV> TASKACTVs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.TASKACTV>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.PROJECT> PROJECTs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.PROJECT>();
			}
		}
		
		public System.Data.Linq.Table<ElbeRix.Flow.Connector.Primavera.Model.PROJWB> PROJWBs
		{
			get
			{
				return this.GetTable<ElbeRix.Flow.Connector.Primavera.Model.PROJWB>();
			}
		}

	}
}
#pragma warning restore 1591
