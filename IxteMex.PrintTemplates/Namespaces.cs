// Namespaces that callers import (`using`) but take no type from yet; each is declared here so
// those directives resolve. A type written later goes to its own file in the namespace's folder.
namespace IxteMex.PrintTemplates.EventArguments.Args { }
namespace IxteMex.PrintTemplates.EventArguments.Constants { }
namespace IxteMex.PrintTemplates.RmsEntityRazorWrappers { }
