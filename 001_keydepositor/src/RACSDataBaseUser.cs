/*
 * Declares an empty public class with no fields or methods.
 */
namespace keydepositor
{
    public class RACSDataBaseUser
    {
    }
}
