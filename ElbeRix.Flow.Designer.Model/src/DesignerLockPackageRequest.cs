/*
 * A lock status for an application package, holding its id, a key and a list of tree node Guids.
 * The derived request type adds a confirm key. All values except ApplicationPackageId are set only
 * by the constructors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Model
{
	public class DesignerLockPackageRequest : DesignerLockStatusApplicationPackage
	{
		/// <summary>
		/// This constructor takes the node Guids before the key and passes them to the base in the
		/// base's order: id, key, list.
		/// </summary>
		public DesignerLockPackageRequest(Guid applicationPackageId, List<Guid> identifiableTreeNodeGuids, string key, string confirmKey) : base(applicationPackageId, key, identifiableTreeNodeGuids)
		{
			ConfirmKey = confirmKey;
		}

		public string ConfirmKey { get; private set; }
	}

	public class DesignerLockStatusApplicationPackage
	{
		public DesignerLockStatusApplicationPackage(Guid applicationPackageId, string key, List<Guid> identifiableTreeNodeGuids)
		{
			Key = key;
			// The caller's list is stored by reference, so later changes to it show through this
			// property.
			IdentifiableTreeNodeGuids = identifiableTreeNodeGuids;
			ApplicationPackageId = applicationPackageId;
		}

		public string Key { get; private set; }

		public List<Guid> IdentifiableTreeNodeGuids { get; private set; }
		
		public Guid ApplicationPackageId { get; set; }
	}
}
