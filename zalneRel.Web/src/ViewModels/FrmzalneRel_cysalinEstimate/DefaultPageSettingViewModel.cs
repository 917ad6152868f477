/*
 * Carries one integer page size, which is serializable and starts at 10 unless a caller assigns
 * another value.
 */
using System;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;
using zalneRel_Util;
using ShareClass;


namespace zalneRel.Web.ViewModels.FrmzalneRel_cysalinEstimate
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {

        public DefaultPageSettingViewModel()
        {
            // Set here so an instance built with no input still reports 10.
            this.PageSize = 10;
        }

        public int PageSize { get; set; }
    }

}
