/*
 * Wraps the warranty request repository. The four single-entity methods pass straight through to
 * it. The search builds filters onto the repository's query and then pages the result. Each zero
 * or null argument skips its filter, so calling with all defaults returns every request, highest
 * Id first, in one page.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Nop.Core;
using Nop.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Services
{
    /// <summary>
    /// Warranty request service
    /// </summary>
    public class WarrantyRequestService : IWarrantyRequestService
    {
        private readonly IRepository<WarrantyRequest> _warrantyRequestRepository;

        public WarrantyRequestService(IRepository<WarrantyRequest> warrantyRequestRepository)
        {
            _warrantyRequestRepository = warrantyRequestRepository;
        }

        public virtual async Task<WarrantyRequest> GetWarrantyRequestByIdAsync(int warrantyRequestId)
        {
            return await _warrantyRequestRepository.GetByIdAsync(warrantyRequestId);
        }

        public virtual async Task InsertWarrantyRequestAsync(WarrantyRequest warrantyRequest)
        {
            await _warrantyRequestRepository.InsertAsync(warrantyRequest);
        }

        public virtual async Task UpdateWarrantyRequestAsync(WarrantyRequest warrantyRequest)
        {
            await _warrantyRequestRepository.UpdateAsync(warrantyRequest);
        }

        public virtual async Task DeleteWarrantyRequestAsync(WarrantyRequest warrantyRequest)
        {
            await _warrantyRequestRepository.DeleteAsync(warrantyRequest);
        }

        public virtual async Task<IPagedList<WarrantyRequest>> SearchWarrantyRequestsAsync(int storeId = 0, int orderId = 0, int customerId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            // Table is only a query here; the Where calls below add conditions, and nothing runs
            // until the paging call executes it.
            var query = _warrantyRequestRepository.Table;

            if (storeId > 0)
                query = query.Where(w => w.StoreId == storeId);
            if (orderId > 0)
                query = query.Where(w => w.OrderId == orderId);
            if (customerId > 0)
                query = query.Where(w => w.CustomerId == customerId);
            // Both date bounds apply to PurchasedOnUtc. The lower bound is inclusive and the upper
            // bound is exclusive. A request bought exactly at createdFromUtc is kept, and one
            // bought exactly at createdToUtc is dropped.
            if (createdFromUtc.HasValue)
                query = query.Where(w => createdFromUtc.Value <= w.PurchasedOnUtc);
            if (createdToUtc.HasValue)
                query = query.Where(w => createdToUtc.Value > w.PurchasedOnUtc);

            // The sort happens before paging, so the pages do not overlap. For example, pageIndex
            // 1 with pageSize 10 yields the 11th to 20th requests by descending Id.
            return await query.OrderByDescending(w => w.Id).ToPagedListAsync(pageIndex, pageSize);
        }
    }
}
