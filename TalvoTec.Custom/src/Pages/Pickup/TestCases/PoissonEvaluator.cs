namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    /// <summary>
    /// Draws Poisson-distributed counts with the given mean (Knuth's method), used by the pickup
    /// scenarios for how many guardians arrive in each time step.
    /// </summary>
    public class PoissonEvaluator
    {
        private readonly double mean;
        private readonly Random rng = new Random();

        public PoissonEvaluator(double mean)
        {
            this.mean = mean;
        }

        public double NextValue()
        {
            double limit = Math.Exp(-mean);
            double product = rng.NextDouble();
            int count = 0;
            while (product > limit)
            {
                count++;
                product *= rng.NextDouble();
            }
            return count;
        }

        public List<double> GenerateSequence(int length)
        {
            return Enumerable.Range(0, length).Select(_ => NextValue()).ToList();
        }
    }
}
