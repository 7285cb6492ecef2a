// Stand-in for the Android host: the generated resource designer base class.
namespace _Microsoft.Android.Resource.Designer
{
    public class Resource
    {
        public Resource() { }
    }
}
