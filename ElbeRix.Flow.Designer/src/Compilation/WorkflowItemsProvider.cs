/*
 * Caches deserialized workflow versions, keyed by version identifier, so that dependencies can be
 * resolved without loading them again. AddDependingWorkflowsFromItems asks the presenter for the
 * versions that the given image items depend on. It deserializes each version not yet cached,
 * attaches its items to an offscreen canvas and stores it. GetItems, GetSwimlanes and
 * GetSuitcaseItems then read from that cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Compilation {
	
	internal class WorkflowItemsProvider {
		private readonly ConcurrentDictionary<Guid, WorkflowItemsContainer> loadedDictionary = new ConcurrentDictionary<Guid, WorkflowItemsContainer>();
		private readonly ICanvasItemDependencyCalculator canvasItemDependencyCalculator = new CanvasItemDependencyCalculator();

		public void AddWorkflowItems(Guid versionIdentifier, List<Swimlane> swimlanes, List<CanvasItem> items, List<SuitcaseItem> suitcases) {
			// Replaces any entry already stored for the same version.
			loadedDictionary[versionIdentifier] = new WorkflowItemsContainer {Items = items, Swimlanes = swimlanes, OfflineResources = suitcases};
		}

		/// <summary>
		/// Adds the dependencies from the ImageItem list.
		/// Loads dependend workflows from database.
		/// </summary>
		/// <param name="canvasItemList">List of ImageItems to add dependencies.</param>
		/// <param name="presenter">Presenter to get item data.</param>
		public async Task<ImageItem> AddDependingWorkflowsFromItems(IEnumerable<ImageItem> canvasItemList, CoreOperationBasePresenter presenter) {
			var dependentVersions = canvasItemDependencyCalculator.GetDirectDependentVersionsWithItem(canvasItemList, false);
			// The presenter returns pairs of image item and version identifier; the suitcase items
			// among the keys are collected once and attached to every version loaded below.
			var list = (await presenter.GetAllVersionDependenciesAsync(dependentVersions)).ToList();
			var suitcaseItems = list.Select(x => x.Key).OfType<SuitcaseItem>().ToList();

			// Each loader returns null after loading or when the version is already cached, and
			// returns the image item when the presenter lacks its version. The result is therefore
			// the first item whose version is unavailable, or null when all of them resolved.
			return (await list.SelectAsync(pair => LoadDependingVersion(presenter, pair.Key, pair.Value, suitcaseItems))).Where(i => i != null).ToList().FirstOrDefault();
		}

		private async Task<ImageItem> LoadDependingVersion(CoreOperationBasePresenter presenter, ImageItem imageItem, Guid identifier, List<SuitcaseItem> suitcaseItems) {
			// A version the presenter does not know is reported back to the caller instead of
			// being loaded.
			if (!presenter.HasVersion(identifier)) {
				return imageItem;
			}

			if (loadedDictionary.ContainsKey(identifier)) {
				return null;
			}

			var container = ModelSerializer.DeserializeContainer(await presenter.GetVersionDataAsync(identifier));
			var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
			var items = ModelSerializer.DeserializeItems(container).ToList();

			// Fragment headers get the fragment swimlane mode; every other object type is laid out
			// as a workflow.
			var offscreenCanvas = new OffscreenCanvasProvider(swimlanes, items, null,
				container.Header.Properties.Type == ServerObjectType.Fragment ? SwimlaneMode.Fragment : SwimlaneMode.Workflow);

			foreach (var item in items) {
				item.SetCanvasProvider(offscreenCanvas);
			}

			AddWorkflowItems(identifier, swimlanes, items, suitcaseItems);
			return null;
		}

		public List<CanvasItem> GetItems(Guid versionIdentifier) {
			// A version that was never added or loaded throws instead of returning null.
			if (!loadedDictionary.ContainsKey(versionIdentifier)) {
				throw new ArgumentException("Missing items for version.");
			}

			return loadedDictionary[versionIdentifier].Items;
		}

		public List<SuitcaseItem> GetSuitcaseItems() {
			// Merges the resources of all cached versions and drops repeats using List.Contains
			// equality. Versions loaded in one call share the same suitcase list, so two versions
			// that both hold [A, B] yield [A, B] once.
			var resources = new List<SuitcaseItem>();

			foreach (var res in loadedDictionary.Values) {
				foreach (var pr in res.OfflineResources) {
					if (!resources.Contains(pr)) {
						resources.Add(pr);
					}
				}
			}

			return resources;
		}
		public List<Swimlane> GetSwimlanes(Guid versionIdentifier) {
			if (!loadedDictionary.ContainsKey(versionIdentifier)) {
				throw new ArgumentException("Missing items for version.");
			}

			return loadedDictionary[versionIdentifier].Swimlanes;
		}

		/// <summary>
		/// Can we load version dependency with executable from our cache.
		/// </summary>
		/// <param name="versionIdentifier">Version to test for.</param>
		/// <returns>true is version is in cache; else false</returns>
		internal bool CanResolveVersionDependency(Guid versionIdentifier) {
			return loadedDictionary.ContainsKey(versionIdentifier);
		}

		private class WorkflowItemsContainer {
			public List<CanvasItem> Items { get; set; }
			public List<Swimlane> Swimlanes { get; set; }
			public List<SuitcaseItem> OfflineResources { get; set; }
		}
	}
}
