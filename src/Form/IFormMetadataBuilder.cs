/*
 * Declares a builder that produces a FormMetadata instance.
 */
using Microsoft.AspNetCore.Http;

namespace Sysato.AspNetCore.WebConsole.Form;

public interface IFormMetadataBuilder
{
    FormMetadata Build();
}
