using AutoMapper;
using System.Linq;
using zalneRel.Domain;
using zalneRel.Domain.DTOs;

namespace zalneRel.Interface.AutoMapperProfile
{
    /// <summary>
    /// Maps estimate records to DTOs and back, for display and for saving edits.
    /// </summary>
    public class cysalinEstimateProfile : Profile
    {
        #region Overrides of Profile

        /// <summary>
        /// Override this method in a derived class and call the CreateMap method to associate that map with this profile.
        ///             Avoid calling the <see cref="T:AutoMapper.Mapper"/> class from this method.
        /// </summary>
        ///             
        protected override void Configure()
        {

            // Mapping is by matching member names, so stored records and transfer objects must
            // keep those names aligned.
            CreateMap<cysalinEstimate, cysalinEstimateDTO>();

            // The reverse map is declared separately; both directions are needed for copying
            // either way.
            CreateMap<cysalinEstimateDTO, cysalinEstimate>();
        }

        #endregion
    }
}
