// Stand-in for the Windows.System namespace, imported (unused) by SensorOldModel.cs.
namespace Windows.System { internal static class ImportedNamespace { } }
