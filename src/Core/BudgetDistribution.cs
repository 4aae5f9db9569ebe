using System.Linq;

namespace BudgetingPlugin.Core;

/// <summary>
/// Splits an amount of raw money into shares.
/// </summary>
public static class BudgetDistribution
{
    /// <summary>
    /// With useWeights, one share per weight, each total * w / sum of weights truncated; without it,
    /// playerCount equal shares. What truncation leaves over goes to the first share, so the shares
    /// always add up to the total: 7000 among 3 gives 2334, 2333, 2333.
    /// </summary>
    public static int[] SelectShares(int total, double[] weights, int playerCount, bool useWeights)
    {
        if (!useWeights) weights = Enumerable.Repeat(1.0, playerCount).ToArray();
        double weightSum = weights.Sum();
        int[] shares = weights.Select(weight => (int)(total * weight / weightSum)).ToArray();
        if (shares.Length > 0) shares[0] += total - shares.Sum();
        return shares;
    }
}
