// Stand-in for the namespace of the paid Syncfusion Windows Forms tools, which no registry here
// serves. MxrFindToolbar.cs names it in a using directive and uses none of its types.
namespace Syncfusion.Windows.Forms.Tools
{
}
