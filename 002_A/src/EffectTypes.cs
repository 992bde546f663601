/*
 * Bit-flag set of effect kinds that can be combined with bitwise OR; each named kind occupies one
 * bit.
 */
using System;

[Flags]
public enum EffectTypes
{
	none = 0,
	normal = 1,
	projectile = 2,
	condition = 4,
	camera = 8,
	targetCommon = 16,
	shakeCamera = 32,
	fadeScreen = 64,
	audio = 128,
	bone = 256,
	timeScale = 512,
	fireProjectile = 1024,
	scale = 2048,
	extraAnimation = 4096,
	transition = 8192,
	material = 16384,
	background = 32768,
	ui = 65536,
	attrib = 131072,
	prop = 262144,
	polymorph = 524288,
	objectAnimation = 1048576,
	/// <summary>
	/// Equals 2^21 − 1, setting every one of those bits.
	/// </summary>
	all = 2097151
}
