/*
 * Kinds of item a spin reward can hold: coin, heart, random, or empty.
 */
using System;

public enum SpinRewardItemType
{
	Coin,
	Heart,
	Random,
	Empty
}
