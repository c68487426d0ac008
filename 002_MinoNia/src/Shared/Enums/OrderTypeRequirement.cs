/*
 * Declares the values 0, 2, 4 and 8. Disable is 0 and each of the others is a single bit.
 */
namespace MinoNia.Shared.Enums
{
    public enum OrderTypeRequirement
    {
        Disable = 0,
        OnCreateOrder = 2,
        OnServicePrint = 4,
        OnBillPrint = 8
    }
}
