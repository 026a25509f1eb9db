/*
 * Building subtype with no members of its own beyond the base building.
 */
using UnityEngine;

public class OisterBuildingCodex : OisterBuilding {
}
