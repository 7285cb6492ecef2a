using System.Globalization;

namespace Daldevel.RemoteDesktopManager
{
    public static partial class RDPManager
    {
        /// <summary>
        /// The .rdp "MouseJigglerMethod" value of a method.
        /// </summary>
        public static int GetMouseJigglerMethodIntValue(RDPMouseJigglerMethod method)
        {
            return Convert.ToInt32(method, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The method of a "MouseJigglerMethod" value; an unknown value gives the first method.
        /// </summary>
        public static RDPMouseJigglerMethod GetMouseJigglerMethodEnumValue(int value)
        {
            return Enum.IsDefined(typeof(RDPMouseJigglerMethod), value) ? (RDPMouseJigglerMethod)value : default;
        }
    }
}
