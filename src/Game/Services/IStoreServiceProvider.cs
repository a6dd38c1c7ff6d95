/*
 * Both store methods return void, so any purchase or product-list result has to arrive by another
 * channel.
 */
namespace Game.Services
{
	public interface IStoreServiceProvider : IServiceProvider
	{
		void PurchaseProduct(string _productID);
		void RequestProducts();
	}
}
