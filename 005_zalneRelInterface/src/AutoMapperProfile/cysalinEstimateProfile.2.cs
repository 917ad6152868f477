using AutoMapper;
using zalneRel.Domain;
using zalneRel.Domain.DTOs;

namespace zalneRel.Interface.AutoMapperProfile
{
    /// <summary>
    /// Maps estimate records to DTOs and back, for display and for saving edits.
    /// </summary>
    public class cysalinEstimateProfile : Profile
    {
        protected override void Configure()
        {
            // Both directions are registered; AutoMapper has no implicit reverse, so each needs
            // its own map.
            Mapper.CreateMap<cysalinEstimate, cysalinEstimateDTO>();
            Mapper.CreateMap<cysalinEstimateDTO, cysalinEstimate>();

        }
    }
}
