/*
 * Converts between serialized strings, Container objects and canvas items, handing each conversion
 * to ModelSerializer; GetDatas runs the reverse of GetContainers.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Data;

namespace ElbeRix.Flow.Designer.Services
{
    public class DataContainerService
    {
        public virtual List<Container> GetContainers(IEnumerable<string> datas)
        {
            return datas.Select(ModelSerializer.DeserializeContainer).ToList();
        }

        /// <summary>
        /// Lazy: items are deserialized only when the result is enumerated, and they are flattened
        /// across all containers.
        /// </summary>
        public virtual IEnumerable<CanvasItem>? GetItems(List<Container> containers)
        {
            return containers.SelectMany(ModelSerializer.DeserializeItems);
        }

        public virtual List<string> GetDatas(List<Container> containers)
        {
            return containers.Select(ModelSerializer.SerializeContainer).ToList();
        }
    }
}
