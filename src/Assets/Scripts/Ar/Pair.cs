/*
 * Mutable two-value holder; Get returns whichever value is of reference type T, checking First
 * before Second.
 */
namespace Assets.Scripts.Ar
{
	public class Pair<TFirst, TSecond>
	{
		public TFirst First { get; set; }
		public TSecond Second { get; set; }

		public T Get<T>() where T : class
		{
			if (First is T)
			{
				return First as T;
			}

			if (Second is T)
			{
				return Second as T;
			}

			return null;
		}
	}
}
