using System.Collections.Generic;

namespace Game.Utils
{
    public static class Random
    {
        /// <summary>
        /// Every number from min to max - 1 exactly once, in random order. For example (seed, 0, 4)
        /// may give 2, 0, 3, 1.
        /// </summary>
        public static Queue<int> GenerateRandomExcluding(System.Random seed, int min, int max)
        {
            List<int> numbers = new List<int>();
            for (int i = min; i < max; i++)
            {
                numbers.Add(i);
            }

            Queue<int> result = new Queue<int>();
            while (numbers.Count > 0)
            {
                int index = seed.Next(numbers.Count);
                result.Enqueue(numbers[index]);
                numbers.RemoveAt(index);
            }
            return result;
        }
    }
}
