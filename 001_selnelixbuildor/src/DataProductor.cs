/*
 * Productor identity asset that adds nothing to the fields it inherits from DataStudio.
 */
using UnityEngine;

namespace selnelix.buildor
{
[CreateAssetMenu(menuName="buildor/identity/+productor",order=100)]
public class DataProductor : DataStudio
{
}

} // namespace selnelix.buildor
