/*
 * Converts licenses among the stored entity, the request and response models and core LicenseData
 * with AutoMapper, rebuilding the mapping setup on each call. Product codes change shape along the
 * way: the entity holds JSON array text, LicenseData holds a comma-joined string and the models
 * hold a string sequence, so each map rewrites that member explicitly. Converting an entity to
 * LicenseData also cleans the name.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Entities;
using System.Text.Json;
using GALREVAN.LicenseService.Business.Models;
using GALREVAN.Framework.Common;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;

namespace GALREVAN.LicenseService.Business.ModelFactories
{
    public class LicenseModelFactory : ILicenseModelFactory
    {


        public LicenseResponseModel Create(LicenseEntity license)
        {
            return LicenseMapper().Map<LicenseResponseModel>(license);
        }

        public LicenseResponseModel Create(LicenseData license)
        {
            
            return LicenseMapper().Map<LicenseResponseModel>(license);
        }

        public Pagination<LicenseResponseModel> Create(Pagination<LicenseEntity> licensePage)
        {
            Pagination<LicenseResponseModel> licenseModelPage = new Pagination<LicenseResponseModel>(licensePage.TotalRecords, licensePage.CurrentPage, licensePage.PageSize);
            // Total records, current page and page size are copied unchanged; only the content is
            // converted, entry by entry, through the entity overload.
            licenseModelPage.Content = licensePage.Content.Select(license => Create(license)).ToList();
            return licenseModelPage;
        }

        public LicenseEntity ConvertToEntity(LicenseRequestModel model)
        {
            return LicenseMapper().Map<LicenseEntity>(model);
        }

        public LicenseData ConvertToLicenseData(LicenseEntity entity)
        {
            var licenseData = LicenseMapper().Map<LicenseData>(entity);
            // Replaces the mapped name. It is trimmed and its Vietnamese diacritics are removed,
            // then the next line drops every digit and hyphen, so " Shop-01 " becomes "Shop".
            licenseData.Name = entity.Name.Trim().RemoveVietnameseSign();
            licenseData.Name = Regex.Replace(licenseData.Name, "[0-9\\-]", string.Empty);
            return licenseData;
        }
        public LicenseData ConvertToLicenseData(LicenseRequestModel model)
        {
            
            return LicenseMapper().Map<LicenseData>(model);
        }

        /// <summary>
        /// Builds a new configuration and mapper on every call, so nothing is cached between
        /// conversions; null source collections and values are let through rather than replaced.
        /// </summary>
        private IMapper LicenseMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AllowNullCollections = true;
                cfg.AllowNullDestinationValues = true;
                // Splits on semicolon or comma, so "A;B,C" yields A, B and C.
                cfg.CreateMap<LicenseData, LicenseResponseModel>(MemberList.None)
                .ForMember(dest => dest.ProductCodes, expression => expression.MapFrom(src => src.ProductCodes.Split(new char[] { ';', ',' })))
                ;
                // Parses the entity's JSON array text and joins the items with commas, so
                // ["A","B"] becomes "A,B".
                cfg.CreateMap<LicenseEntity, LicenseData>(MemberList.None)
                .ForMember(dest => dest.ProductCodes, expression => expression.MapFrom(src => string.Join(',', JsonSerializer.Deserialize<List<string>>(src.ProductCodes, new JsonSerializerOptions { PropertyNameCaseInsensitive = false }))))
                ;
                cfg.CreateMap<LicenseBaseModel, LicenseData>(MemberList.None)
                .ForMember(dest => dest.ProductCodes, expression => expression.MapFrom(src => string.Join(',', src.ProductCodes)))
                ;

                cfg.CreateMap<LicenseEntity, LicenseResponseModel>(MemberList.None)
                .ForMember(dest => dest.ProductCodes, expression => expression.MapFrom(src => JsonSerializer.Deserialize<List<string>>(src.ProductCodes, new JsonSerializerOptions { PropertyNameCaseInsensitive = false })))
                ;

                // Writes the list as JSON array text, the form the entity maps above parse back.
                cfg.CreateMap<LicenseRequestModel, LicenseEntity>(MemberList.None)
                .ForMember(dest => dest.ProductCodes, expression => expression.MapFrom(src => JsonSerializer.Serialize<List<string>>(src.ProductCodes, new JsonSerializerOptions { PropertyNameCaseInsensitive = false })))
                ;
            });
            return config.CreateMapper();
        }
    }
}
