/*
 * A generic repository contract for clearing stored data and updating one model.
 */
namespace Landatra.Mobile.Core.Standard.Interface.Repository
{
   public interface IBaseRepository<T>
    {
        void Clear();
        void Update(T model);
    }
}
