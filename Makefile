# Builds the launcher, its log library and the tests, and runs the tests with Mono.
NUGET_PACKAGES ?= $(HOME)/.nuget/packages
RUNNER = $(NUGET_PACKAGES)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
TESTS = tests/MediaEvravelStart.Tests/bin/Debug/net48/MediaEvravelStart.Tests.dll

export MONO_IOMAP = all

.PHONY: build test

build:
	dotnet build tests/MediaEvravelStart.Tests/MediaEvravelStart.Tests.csproj

test: build
	xvfb-run -a mono $(RUNNER) $(TESTS)
