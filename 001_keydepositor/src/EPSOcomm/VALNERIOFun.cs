/*
 * Function codes 1 to 5 for setting, reading and reporting changes of properties, singly or in
 * groups.
 */
namespace EPSOcomm
{
    public enum VALNERIOFun
    {
        FunSetProperty = 1,
        FunReadProperty = 2,
        FunSetMultipleProperty = 3,
        FunReadMultipleProperty = 4,
        FunObjectPropertyChanged = 5,
    }
}
