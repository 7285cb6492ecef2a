namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The outcome of a data-source or server call: the result and, on failure, why.
    /// </summary>
    public class BaseResultEntity
    {
        public SaveResult Result { get; set; }

        public string ErrorMessage { get; set; }

        public string DetailedErrorMessage { get; set; }
    }

    /// <summary>
    /// The outcome of a save.
    /// </summary>
    public class SaveInfoEntity : BaseResultEntity
    {
        public SaveInfoEntity()
        {
        }

        public SaveInfoEntity(SaveResult result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// An outcome that carries data; built from data alone it is a success.
    /// </summary>
    public class InfoDataEntity<T> : SaveInfoEntity
    {
        public InfoDataEntity()
        {
        }

        public InfoDataEntity(T data)
            : this(data, SaveResult.Success)
        {
        }

        public InfoDataEntity(SaveResult result)
            : base(result)
        {
        }

        public InfoDataEntity(T data, SaveResult result)
            : base(result)
        {
            Data = data;
        }

        /// <summary>
        /// Takes the result and the error messages of another outcome, with no data.
        /// </summary>
        public InfoDataEntity(BaseResultEntity other)
        {
            Result = other.Result;
            ErrorMessage = other.ErrorMessage;
            DetailedErrorMessage = other.DetailedErrorMessage;
        }

        public T Data { get; set; }
    }

    /// <summary>
    /// The outcome of a delete.
    /// </summary>
    public class DeleteInfoEntity : BaseResultEntity
    {
    }

    /// <summary>
    /// An outcome that carries a list of data.
    /// </summary>
    public class InfoMultipleDataEntity<T> : SaveInfoEntity
    {
        public InfoMultipleDataEntity()
        {
        }

        public InfoMultipleDataEntity(T[] data)
            : base(SaveResult.Success)
        {
            Data = data;
        }

        public InfoMultipleDataEntity(BaseResultEntity other)
            : this(null, other)
        {
        }

        public InfoMultipleDataEntity(T[] data, BaseResultEntity other)
        {
            Data = data;
            Result = other.Result;
            ErrorMessage = other.ErrorMessage;
            DetailedErrorMessage = other.DetailedErrorMessage;
        }

        public T[] Data { get; set; }
    }
}
