using System; 
using System.Collections.Generic;

namespace Vallator.Parsers
{
    public class ParameterList : List<Vallator.Parsers.Operand>
    {
        /// <summary>
        /// Integer values are narrowed to int to match reflected signatures. Values that do not fit
        /// in int are kept as long.
        /// </summary>
        internal object[] ToObjectParamArray()
        {
            object[] array = new object[base.Count];
            for (int i = 0; i <  base.Count; i++)
            {
                object obj2 = base[i].Value;
                if (base[i].ValueType == ValueType.Integer)
                {
                    int num1 = 0;
                    try
                    {
                        num1 = Convert.ToInt32(obj2);
                        array[i] = num1;
                    }
                    catch
                    {
                        array[i] = obj2;
                    }
                }
                else
                {
                    array[i] = obj2;
                }
            }
            return array;
        }

        /// <summary>
        /// Integers map to int to match ToObjectParamArray. A null value maps to object.
        /// </summary>
        internal Type[] ToTypeParamArray()
        {
            Type[] typeArray = new Type[base.Count];
            for (int i = 0; i < base.Count; i++)
            {
                if (base[i].ValueType == ValueType.Integer)
                {
                    typeArray[i] = typeof(int);
                }
                else if (base[i].ValueType == ValueType.Unknown)
                {
                    typeArray[i] = typeof(object);
                }
                else
                {
                    typeArray[i] = base[i].Value == null ? typeof(object) : base[i].Value.GetType();
                }
            }
            return typeArray;
        }

        /// <summary>
        /// position counts from 1. Positions out of range, and null entries, give null.
        /// </summary>
        public object GetParameter(int position)
        {
            if ((position < 1) || (position > base.Count))
            {
                return null;
            }
            Vallator.Parsers.Operand operand1 = base[position - 1];
            if (operand1 == null)
            {
                return null;
            }
            return operand1.Value;
        }

        public string GetStringParameter(int position)
        {
            if ((position < 1) || (position > base.Count))
            {
                return null;
            }
            Vallator.Parsers.Operand operand1 = base[position - 1];
            if (operand1 == null)
            {
                return null;
            }
            if (operand1.ValueType == ValueType.String)
            {
                return (string)operand1.Value;
            }
            return null;
        }
 
    }
}
