/*
 * Code-behind of a XAML resource dictionary; the constructor adds nothing.
 */
using System.Windows;

namespace IxteMex.Common.MVCFramework {
public partial class SectionSchemaDictionary : BaseResourceDictionary {
    public SectionSchemaDictionary() {
    }
}
}
