namespace Assets.Scripts.Utilites.Math
{
    public static class MathHelper
    {
        /// <summary>
        /// Picks one of values, each with the chance of its weight in the sum of the weights.
        /// </summary>
        public static int BiasedRandom(int[] values, int[] weights)
        {
            int total = 0;
            for (int i = 0; i < values.Length && i < weights.Length; i++)
            {
                total += weights[i];
            }
            if (total <= 0)
            {
                return values.Length > 0 ? values[0] : 0;
            }
            int roll = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < values.Length && i < weights.Length; i++)
            {
                if (roll < weights[i])
                {
                    return values[i];
                }
                roll -= weights[i];
            }
            return values[values.Length - 1];
        }
    }
}
