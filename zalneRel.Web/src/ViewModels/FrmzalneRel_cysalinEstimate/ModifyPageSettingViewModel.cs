/*
 * Declares a serializable settings type with no fields or properties; its public parameterless
 * constructor lets it be created without arguments.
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
    public class ModifyPageSettingViewModel
    {

        public ModifyPageSettingViewModel()
        {
        }
    }

}
