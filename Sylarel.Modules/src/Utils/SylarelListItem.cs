/*
 * Pairs any object with a label; ToString returns the label so list controls show it, while Obj
 * returns the wrapped object.
 */
namespace Sylarel.Modules.src.Utils
{
    class SylarelListItem
    {
        private object _obj;
        public object Obj
        {
            get { return _obj; }
        }

        string _displayText = "";

        public SylarelListItem(object obj, string displayText)
        {
            _obj = obj;
            _displayText = displayText;
        }

        public override string ToString()
        {
            return _displayText;
        }
    }
}
