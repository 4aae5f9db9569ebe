using System.Linq;

namespace BudgetingPlugin.Core;

/// <summary>
/// Relative weights for splitting money by standing.
/// </summary>
public static class BudgetWeights
{
    /// <summary>
    /// One weight per place, first place first. Ranked gives place i a weight of count - i, so 3 places
    /// get 3 : 2 : 1; every other mode weighs all places alike.
    /// </summary>
    public static double[] GetWeights(int count, string mode) =>
        Enumerable.Range(0, count).Select(i => mode == "Ranked" ? count - i : 1.0).ToArray();

    /// <summary>
    /// Replaces each run of tierSizes[k] weights by that run's mean, so tied players weigh the same.
    /// Weights past the tiers (the pool's) stay as they are.
    /// </summary>
    public static double[] AveragePerTieGroup(double[] weights, int[] tierSizes)
    {
        var averaged = (double[])weights.Clone();
        int start = 0;
        foreach (int size in tierSizes)
        {
            double mean = weights.Skip(start).Take(size).Average();
            for (int i = start; i < start + size; i++) averaged[i] = mean;
            start += size;
        }
        return averaged;
    }
}
