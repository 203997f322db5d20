/*
 * Builds Azure Table query filter text from a property name, a comparison operator and a typed
 * value. It also declares two loose filter shapes whose value is dynamic.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace Quarebex.BE
{
    public class beFilterConditionTable
    {
        public string FilterString { get; }
        /// <summary>
        /// OOperator keeps the optional operator passed in and is null by default; this class
        /// stores it but does not apply it.
        /// </summary>
        public string OOperator { get; set; }

        /// <summary>
        /// Picks the TableQuery generator by the runtime type of value. For example, ("Codigo",
        /// "eq", "A1") gives Codigo eq 'A1' and ("Edad", "gt", 5) gives Edad gt 5. A null, long,
        /// bool or decimal value matches no branch and leaves FilterString null.
        /// </summary>
        public beFilterConditionTable(string propertyName, string oQueryComparisons,object value,string oTableOperatorValue=null)
        {
            OOperator = oTableOperatorValue;
            if (value is string)
            {
                this.FilterString = TableQuery.GenerateFilterCondition(propertyName, oQueryComparisons, (string)value);
            }
            else if (value is int)
            {
                this.FilterString = TableQuery.GenerateFilterConditionForInt(propertyName, oQueryComparisons, (int)value);
            }
            else if (value is double)
            {
                this.FilterString = TableQuery.GenerateFilterConditionForDouble(propertyName, oQueryComparisons, (double)value);
            }
            else if (value is DateTime)
            {
                this.FilterString = TableQuery.GenerateFilterConditionForDate(propertyName, oQueryComparisons, (DateTime)value);
            }
        }
    }

    public class beFilterConditionTableNoFiscal
    {
        public string Columna { get; set; }
        public string OComparation { get; set; }
        public dynamic Value { get; set; }
        public string Operator { get; set; }
    }
    public class beFilterConditionTableComanda
    {
        public string Columna { get; set; }
        public string OComparation { get; set; }
        public dynamic Value { get; set; }
        public string Operator { get; set; }
    }
}
