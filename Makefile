# Builds the connector, the stand-in panel (stubs/plcommpro) and the tests or the example, and runs them under Mono.
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
XUNIT = $(NUGET_PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
STUB = stubs/plcommpro/libplcommpro.so
ARGS ?= 127.0.0.1 5:1001 6:1002
export LD_LIBRARY_PATH := $(CURDIR)/stubs/plcommpro:$(LD_LIBRARY_PATH)

.PHONY: test example

test: $(STUB)
	dotnet build tests/ZKInBioConnector.Tests.csproj -c Release
	mono $(XUNIT) tests/bin/Release/net48/ZKInBioConnector.Tests.dll -noshadow

example: $(STUB)
	dotnet build example/Example.csproj -c Release
	mono example/bin/Release/net48/Example.exe $(ARGS)

$(STUB): stubs/plcommpro/plcommpro.c
	gcc -shared -fPIC -O2 -Wall -o $@ $<
