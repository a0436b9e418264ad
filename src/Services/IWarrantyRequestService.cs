using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Nop.Core;
using System;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Services
{
    /// <summary>
    /// Warranty request service interface
    /// </summary>
    public interface IWarrantyRequestService
    {
        Task<WarrantyRequest> GetWarrantyRequestByIdAsync(int warrantyRequestId);

        Task InsertWarrantyRequestAsync(WarrantyRequest warrantyRequest);

        Task UpdateWarrantyRequestAsync(WarrantyRequest warrantyRequest);

        Task DeleteWarrantyRequestAsync(WarrantyRequest warrantyRequest);

        /// <summary>
        /// Search warranty requests; 0 or null means any
        /// </summary>
        /// <param name="createdFromUtc">Purchased on or after (UTC)</param>
        /// <param name="createdToUtc">Purchased before (UTC)</param>
        Task<IPagedList<WarrantyRequest>> SearchWarrantyRequestsAsync(int storeId = 0, int orderId = 0, int customerId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int pageIndex = 0, int pageSize = int.MaxValue);
    }
}
