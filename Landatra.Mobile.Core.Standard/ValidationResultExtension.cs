/*
 * Turns an MvvmValidation result into collections keyed by each error's rule target. The
 * observable list holds only the target names, and a name repeats once per error. The dictionary
 * maps each target to its error text, and a target with two errors keeps only the text of the last
 * one.
 */
using MvvmValidation;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Landatra.Mobile.Core.Standard
{
    public static class ValidationResultExtension
    {
        public static ObservableCollection<string> AsObservableCollection(this ValidationResult result)
        {
            var errorList = new ObservableCollection<string>();
            foreach (var error in result.ErrorList)
            {
                var targetNameOfProperty = error.Target.ToString();
                errorList.Add(targetNameOfProperty);
            }
            return errorList;
        }

        public static Dictionary<string, string> AsDictionary(this ValidationResult result)
        {
            var errorList = new Dictionary<string, string>();
            foreach (var error in result.ErrorList)
            {
                var targetNameOfProperty = error.Target.ToString();
                errorList[targetNameOfProperty] = error.ErrorText;
            }
            return errorList;
        }
    }
}
