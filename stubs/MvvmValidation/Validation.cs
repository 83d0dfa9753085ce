// Stands in for MvvmValidation: ValidationHelper, RuleResult, ValidationResult, as the Core calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MvvmValidation
{
    public class RuleResult
    {
        public bool IsValid { get; private set; }
        public string Error { get; private set; }

        public static RuleResult Valid() => new RuleResult { IsValid = true };
        public static RuleResult Invalid(string error) => new RuleResult { Error = error };
        public static RuleResult Assert(bool condition, string errorMessage) => condition ? Valid() : Invalid(errorMessage);
    }

    public class ValidationError
    {
        public ValidationError(object target, string errorText) { Target = target; ErrorText = errorText; }
        public object Target { get; }
        public string ErrorText { get; }
        public override string ToString() => ErrorText;
    }

    public class ValidationResult
    {
        public ValidationResult(IEnumerable<ValidationError> errors) { ErrorList = errors.ToList(); }
        public IList<ValidationError> ErrorList { get; }
        public bool IsValid => ErrorList.Count == 0;
    }

    public class ValidationHelper
    {
        private readonly List<KeyValuePair<string, Func<RuleResult>>> _rules = new List<KeyValuePair<string, Func<RuleResult>>>();

        public void AddRule(Expression<Func<object>> target, Func<RuleResult> rule)
        {
            _rules.Add(new KeyValuePair<string, Func<RuleResult>>(TargetName(target.Body), rule));
        }

        public void AddRequiredRule(Expression<Func<object>> target, string errorMessage)
        {
            var read = target.Compile();
            AddRule(target, () =>
            {
                var value = read();
                return RuleResult.Assert(!(value == null || value is string text && string.IsNullOrWhiteSpace(text)), errorMessage);
            });
        }

        /// <summary>
        /// Runs the rules in the order added; a target that already failed runs no further rule.
        /// </summary>
        public ValidationResult ValidateAll()
        {
            var errors = new List<ValidationError>();
            foreach (var rule in _rules)
            {
                if (errors.Any(e => (string)e.Target == rule.Key)) continue;
                var result = rule.Value();
                if (!result.IsValid) errors.Add(new ValidationError(rule.Key, result.Error));
            }
            return new ValidationResult(errors);
        }

        /// <summary>The member path of the expression, without the closure or "this" it starts from.</summary>
        private static string TargetName(Expression body)
        {
            if (body is UnaryExpression unary) body = unary.Operand;
            var names = new List<string>();
            while (body is MemberExpression member && !(member.Expression is ConstantExpression))
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            if (body is MemberExpression last) names.Insert(0, last.Member.Name);
            return string.Join(".", names);
        }
    }
}
