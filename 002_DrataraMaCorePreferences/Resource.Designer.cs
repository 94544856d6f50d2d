// The library's generated resource class: the app's Resource.UpdateIdValues sets its one id.
namespace Dratara.Ma.Core.Preferences
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }
}
