// Replacement of HALCON's HOperatorSet (namespace HalconDotNet), written for this project: the procedural operator forms the code calls.
namespace HalconDotNet
{
    /// <summary>Procedural forms of the operators.</summary>
    public static partial class HOperatorSet
    {
        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            new HImage(image).GetImageSize(out width, out height);
        }
    }
}
