/*
 * Bit flags for optional build features, meant to be combined with bitwise OR.
 */
using System;
using UnityEngine;

namespace selnelix.buildor
{
[Flags]
public enum TargetFeatures
{
	none			= 0,
	debugTools		= 1<<1,
	watermark		= 1<<2,
	achievements	= 1<<3,
	lang_en			= 1<<4,
	metrics			= 1<<5,
}

} // namespace selnelix.buildor
