/*
 * Declares a service contract for deleting data selected by a year and an estimate number.
 */
using zalneRel.Domain;

using AutoMapper;

namespace zalneRel.Interface.Service
{
    public interface ItsbEstimateService
    {

        int DeleteDataByKeys(
int ptsbYear
, int ptsbEstimateNo
);
    }
}
