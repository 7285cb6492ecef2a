/*
 * Makes the generated Android resource identifiers available under this namespace through
 * inheritance.
 */
namespace Services.Android
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {


    }
}
