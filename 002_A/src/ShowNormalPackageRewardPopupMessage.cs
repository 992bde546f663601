
/// <summary>
/// Carries the product id whose package reward popup should open.
/// </summary>
class ShowNormalPackageRewardPopupMessage : BaseMessage
{
    public ShowNormalPackageRewardPopupMessage(int id)
    {
        ProductId = id;
    }

    public int ProductId { get; set; }    
}
