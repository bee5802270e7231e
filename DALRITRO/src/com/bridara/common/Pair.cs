/*
 * Holds two values of independent types in readonly fields that only the constructor sets.
 */
namespace com.bridara.common
{
    public class Pair<T, U>
    {
        public readonly T first;
        public readonly U second;

        public Pair(T t, U u)
        {
            first = t;
            second = u;
        }
    }
}
