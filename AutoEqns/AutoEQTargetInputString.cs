/*
 * Holds the tokens written as, and matched against, the first line of the target response
 * communication file.
 */
namespace AutoEq_ns
{
    public static class AutoEQTargetInputString
    {
        public static readonly string ZeroCurve = "-zerocurve";
        public static readonly string UserCurve = "-usercurve";
        public static readonly string SavedCurve = "-savedcurve";
    }
}
