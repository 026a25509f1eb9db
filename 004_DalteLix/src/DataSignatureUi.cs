using System;
using selnelix.save;
using UnityEngine;


/// it was for D&D signs
/// this class shouldnt never be enabled !
/// it was to test the encyclopedia feature only
[Obsolete]
public class DataSignatureUi : DataSignature
{
}
