namespace FenviDex
{
    /// <summary>
    /// Convolution kernels of ImageProcessing.ImageBlurFilter, indexed [row, column]. The filter
    /// scales each weighted sum by the factor given with the kernel (1 over its weight total).
    /// Mean: all ones. Gaussian: the binomial 3x3 (total 16) and the common 5x5 (total 159).
    /// Motion blur: ones along both diagonals, or along one: 45 degrees rises to the right
    /// (bottom-left to top-right), 135 degrees falls to the right (top-left to bottom-right).
    /// </summary>
    public static class ImageMatrix
    {
        public static double[,] Mean3x3 { get { return Ones(3); } }
        public static double[,] Mean5x5 { get { return Ones(5); } }
        public static double[,] Mean7x7 { get { return Ones(7); } }
        public static double[,] Mean9x9 { get { return Ones(9); } }

        public static double[,] GaussianBlur3x3
        {
            get
            {
                return new double[,]
                {
                    { 1, 2, 1 },
                    { 2, 4, 2 },
                    { 1, 2, 1 }
                };
            }
        }

        public static double[,] GaussianBlur5x5
        {
            get
            {
                return new double[,]
                {
                    { 2, 4, 5, 4, 2 },
                    { 4, 9, 12, 9, 4 },
                    { 5, 12, 15, 12, 5 },
                    { 4, 9, 12, 9, 4 },
                    { 2, 4, 5, 4, 2 }
                };
            }
        }

        public static double[,] MotionBlur5x5 { get { return Diagonals(5, true, true); } }
        public static double[,] MotionBlur5x5At45Degrees { get { return Diagonals(5, false, true); } }
        public static double[,] MotionBlur5x5At135Degrees { get { return Diagonals(5, true, false); } }
        public static double[,] MotionBlur7x7 { get { return Diagonals(7, true, true); } }
        public static double[,] MotionBlur7x7At45Degrees { get { return Diagonals(7, false, true); } }
        public static double[,] MotionBlur7x7At135Degrees { get { return Diagonals(7, true, false); } }
        public static double[,] MotionBlur9x9 { get { return Diagonals(9, true, true); } }
        public static double[,] MotionBlur9x9At45Degrees { get { return Diagonals(9, false, true); } }
        public static double[,] MotionBlur9x9At135Degrees { get { return Diagonals(9, true, false); } }

        private static double[,] Ones(int size)
        {
            double[,] matrix = new double[size, size];
            for (int row = 0; row < size; row++)
                for (int column = 0; column < size; column++)
                    matrix[row, column] = 1;
            return matrix;
        }

        /// <param name="falling">Ones from top-left to bottom-right (135 degrees).</param>
        /// <param name="rising">Ones from bottom-left to top-right (45 degrees).</param>
        private static double[,] Diagonals(int size, bool falling, bool rising)
        {
            double[,] matrix = new double[size, size];
            for (int i = 0; i < size; i++)
            {
                if (falling)
                    matrix[i, i] = 1;
                if (rising)
                    matrix[size - 1 - i, i] = 1;
            }
            return matrix;
        }
    }
}
