/*
 * A positional record pairing a loading state with a message, so two instances with the same
 * values compare equal.
 */
using Core.Mobile.Enums;

namespace Core.Mobile.Models;

public record ConnectingStateModel(LoadingState loadingState, string message);
