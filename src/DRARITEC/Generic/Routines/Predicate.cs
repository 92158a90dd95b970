/*
 * Parameterless bool check, unlike System.Predicate<T>, which takes an argument.
 */
using System;

namespace DRARITEC.Generic.Routines
{
	public delegate bool Predicate();
}
