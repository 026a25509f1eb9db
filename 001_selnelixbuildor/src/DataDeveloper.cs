/*
 * Developer identity asset that adds nothing to the fields it inherits from DataStudio.
 */
using UnityEngine;

namespace selnelix.buildor
{
[CreateAssetMenu(menuName="buildor/identity/+developer",order=100)]
public class DataDeveloper : DataStudio
{
}

} // namespace selnelix.buildor
