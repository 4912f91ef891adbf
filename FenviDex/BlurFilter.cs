namespace FenviDex
{
    /// <summary>
    /// The blur applied to a menu element's picture (ImageProcessing.ImageBlurFilter). NONE is 0,
    /// the value of an element that never set one.
    /// </summary>
    public enum BlurFilter
    {
        NONE = 0,
        Mean3x3,
        Mean5x5,
        Mean7x7,
        Mean9x9,
        GaussianBlur3x3,
        GaussianBlur5x5,
        MotionBlur5x5,
        MotionBlur5x5At45Degrees,
        MotionBlur5x5At135Degrees,
        MotionBlur7x7,
        MotionBlur7x7At45Degrees,
        MotionBlur7x7At135Degrees,
        MotionBlur9x9,
        MotionBlur9x9At45Degrees,
        MotionBlur9x9At135Degrees,
        Median3x3,
        Median5x5,
        Median7x7,
        Median9x9,
        Median11x11
    }
}
