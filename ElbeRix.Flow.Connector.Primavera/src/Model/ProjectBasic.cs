/*
 * Holds a project's id, name and short name. The parameterless constructor leaves both names null
 * and ProjectId at 0.
 */
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Primavera.Model {
    public class ProjectBasic {

        public ProjectBasic() {
        }

        public ProjectBasic(int projectId, string name, string shortName) {
            this.ProjectId = projectId;
            this.ShortName = shortName;
            this.Name = name;
        }

        public string Name { get; set; }
        public int ProjectId { get; set; }
        public string ShortName { get; set; }
    }
}
