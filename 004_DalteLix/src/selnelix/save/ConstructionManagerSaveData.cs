using System;
using System.Collections.Generic;
using DalteLix.Phyla;

namespace selnelix.save
{
    /// <summary>
    /// What the save says of the village's construction when the village is not loaded: the
    /// buildables whose encyclopedic data is marked constructed.
    /// </summary>
    [Serializable]
    public class ConstructionManagerSaveData : SaveBlobBase
    {
        public ConstructionManagerSaveData() : base(nameof(ConstructionManagerSaveData)) { }

        const string encyclo = "encylo" + SaveQuery._serial_separator;

        /// <summary>
        /// Meta and sub of every constructed buildable of the active save.
        /// </summary>
        static IEnumerable<(string meta, string sub)> constructed()
        {
            var save = SaveMgr.SaveActive;
            if (save == null) yield break;
            foreach (var data in save.getCoupleInstances<EncyclopedicData>()) {
                string uid = data.GetSerialUid();
                if (uid == null || !uid.StartsWith(encyclo)) continue;
                if (data.getSpecificBlob<SignatureBuildable.BuildableSaveData>()?.constructed != true) continue;
                string id = uid.Substring(encyclo.Length);
                int sep = id.IndexOf(SaveQuery._serial_iid_separator);
                if (sep < 0) continue;
                yield return (id.Substring(0, sep), id.Substring(sep + SaveQuery._serial_iid_separator.Length));
            }
        }

        public bool HasBuildable(string identitySub)
        {
            foreach (var (meta, sub) in constructed()) {
                if (sub == identitySub) return true;
            }
            return false;
        }

        public int CountConstructedBuilding()
        {
            int count = 0;
            foreach (var (meta, sub) in constructed()) {
                if (meta == MetaType.building.ToString()) count++;
            }
            return count;
        }

        /// <summary>
        /// Constructed buildings whose landlord is in the encyclopedia.
        /// </summary>
        public uint CountBuildingAndLandlord()
        {
            uint count = 0;
            foreach (var (meta, sub) in constructed()) {
                if (meta != MetaType.building.ToString()) continue;
                var building = GuardianData.Instance?.getSignature<SignatureBuilding>(MetaType.building, sub);
                if (building != null && building.landlord != null && Encyclopedia.Instance.Contains(building.landlord)) count++;
            }
            return count;
        }
    }
}
