/*
 * Names three comparisons a check can make: equal, greater, less-than.
 */
namespace Core.Utils {
	public enum Operator
	{
		EQUAL,
		GREATER,
		LESSTHAN
	}

}
