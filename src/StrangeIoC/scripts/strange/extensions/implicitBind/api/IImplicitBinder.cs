/*
 * Scans for annotated classes within given namespaces; Assembly is a settable property.
 */
using System.Reflection;

namespace Assets.StrangeIoC.scripts.strange.extensions.implicitBind.api
{
    public interface IImplicitBinder
    {
        void ScanForAnnotatedClasses(params string[] usingNamespaces);

        Assembly Assembly { get; set; }
    }
}
