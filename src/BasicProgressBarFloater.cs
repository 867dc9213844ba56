/// <summary>
/// The shared plain progress bar floater (FloaterObjects' BASICPROGRESSBARFLOATER); it adds
/// nothing to ProgressBarFloater.
/// </summary>
public class BasicProgressBarFloater : ProgressBarFloater
{
}
