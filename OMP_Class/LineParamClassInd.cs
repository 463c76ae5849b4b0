/*
 * Declares an empty class alongside LineParamClass in the same namespace.
 */
namespace OMP_Class
{
    /// <summary>
    /// With no access modifier this class is internal, visible only within its assembly.
    /// </summary>
    class LineParamClassInd
    {
    }
}
