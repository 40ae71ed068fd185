namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Marks a class as a validator of rule results.
    /// </summary>
    public interface IValidator
    {
    }
}
