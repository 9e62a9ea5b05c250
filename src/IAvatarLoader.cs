/// <summary>
/// Contract for anything that can display a picture through one parameterless call.
/// </summary>
public interface IAvatarLoader
{
    void ShowPicture();
}
