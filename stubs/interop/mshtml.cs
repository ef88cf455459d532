// Stand-in for the mshtml COM interop (Internet Explorer's document object model), which exists only
// on Windows. It holds the members RegSwForm calls so that the program compiles; on Mono,
// HtmlDocument.DomDocument throws NotSupportedException before any of them is reached.
namespace mshtml
{
    public interface IHTMLElementCollection
    {
        object item(object name, object index);
    }

    public interface IHTMLDocument2
    {
        IHTMLElementCollection all { get; }
    }

    public interface IHTMLElementCollectionLength
    {
        int length { get; }
    }

    public interface HTMLFormElement
    {
        void submit();
    }

    public interface HTMLTable
    {
        IHTMLElementCollectionLength rows { get; }
    }
}
