/*
 * Holds one case of a multivariate test: a display name, the ID that is saved, its value and an
 * optional weight. The static helpers check case arrays before MultivariativeTest loads or picks a
 * case. are_weights_setup is true only when every case has a weight. The index overload of
 * integrity_check tests the bounds and rejects a null entry, and the array overload rejects a null
 * array, an empty array or any null element.
 */
using UnityEngine;

public class VariativeCase<T>
{
    public VariativeCase(string name, int id, T value, uint? weighted_chance = null)
    {
        Name = name;
        ID = id;
        Value = value;
        WeightedChance = weighted_chance;
    }

    private VariativeCase()
    {
    }

    public string Name { get; private set; }
    public int ID { get; private set; }
    public T Value { get; private set; }

    // Null = weighting not used :
    public uint? WeightedChance { get; private set; }

    /// <summary>
    /// Tells whether the weights are setup
    /// If weights are not setup then random number corresponding to index has to be stills generated for get_random_weighted_case()
    /// </summary>
    /// <returns><c>true</c>, if weights are setup, else <c>false</c>.</returns>
    /// <param name="variative_cases">Variative cases.</param>
    public static bool are_weights_setup(VariativeCase<T>[] variative_cases)
    {
        // A null array counts as unweighted, so callers fall back to a uniform random index.
        if (variative_cases == null)
        {
            return false;
        }

        for (int i = 0; i < variative_cases.Length; ++i)
        {
            if (variative_cases[i].WeightedChance == null)
            {
                return false;
            }
        }

        return true;
    }

    public static bool integrity_check(VariativeCase<T>[] variative_cases, int index)
    {
        if (variative_cases == null)
        {
            return false;
        }

        if (!MathHelper.within(index, 0, variative_cases.Length))
        {
            return false;
        }

        if (variative_cases[index] == null)
        {
            return false;
        }

        return true;
    }

    public static bool integrity_check(VariativeCase<T>[] variative_cases)
    {
        if (variative_cases == null || variative_cases.Length <= 0)
        {
            return false;
        }

        for (int i = 0; i < variative_cases.Length; ++i)
        {
            if (!VariativeCase<T>.integrity_check(variative_cases[i]))
            {
                return false;
            }
        }

        return true;
    }

    public static bool integrity_check(VariativeCase<T> variative_case)
    {
        if (variative_case == null)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        // A null weight concatenates as empty text, so an unweighted case prints "Weight: " with
        // nothing after it.
        return "VariativeCase: ID: " + ID + ", Value: " + Value + ", Weight: " + WeightedChance;
    }
}
