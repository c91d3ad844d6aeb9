using System.Dynamic;
using System.Linq;
using System.Xml.Linq;

namespace Gardalor.Util
{
    public class DynamicXmlParser : DynamicObject
    {
        private readonly XElement _element;

        private DynamicXmlParser(XElement element)
        {
            _element = element;
        }

        public static dynamic CreateFromString(string xml)
        {
            return new DynamicXmlParser(XDocument.Parse(xml).Root);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var child = _element.Descendants().FirstOrDefault(element => element.Name.LocalName == binder.Name);
            result = child == null ? null : new DynamicXmlParser(child);
            return true;
        }

        public override string ToString()
        {
            return _element.Value;
        }
    }
}
