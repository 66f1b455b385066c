/*
 * JSON node kinds numbered from 1. None comes last with the value 7, not zero.
 */
using System;

namespace SimpleJSON
{
	public enum JSONNodeType
	{
		Array = 1,
		Object,
		String,
		Number,
		NullValue,
		Boolean,
		None
	}
}
