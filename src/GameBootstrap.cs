using Core;

/// <summary>
/// The game's boot object: the first scene holds it with the root canvas and the GDPR data, and it
/// runs the default init list unchanged.
/// </summary>
public class GameBootstrap : Bootstrap
{
}
