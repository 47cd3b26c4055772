/*
 * Categories of search tag; members are numbered from zero in declaration order, so reordering
 * them changes their values.
 */
namespace Syteria.ViewModel
{
    /// <summary>
    /// 搜索标签的类别
    /// </summary>
    public enum SearchTagType
    {
        FarmType,
        Spec,
        Shipper,
        SignleVolume,
        Buyer,
        PayType,
        AccountClient,
        ProductType,
        ProductSpec,
        Storage
    }
}
