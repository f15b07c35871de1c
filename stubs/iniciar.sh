#!/usr/bin/env bash
# Builds the app, starts the stand-in server on 127.0.0.1, points the app's settings at it and
# runs the phone stand-in in the foreground (type its commands on standard input; README lists
# them). The server stops when the phone exits. The phone's storage and the server's data are
# kept in one folder (DADOS_ATENDIMENTO); removing it starts both afresh.
set -euo pipefail
cd "$(dirname "$0")/.."
porta="${PORTA_SERVIDOR:-5080}"
url="http://127.0.0.1:$porta"
dados="${DADOS_ATENDIMENTO:-$HOME/.local/share/atendimento}"
export TELEFONE_ARMAZENAMENTO="${TELEFONE_ARMAZENAMENTO:-$dados/telefone}"
export SERVIDOR_DADOS="${SERVIDOR_DADOS:-$dados/servidor.json}"
mkdir -p "$(dirname "$SERVIDOR_DADOS")"
dotnet build Atendimento.sln -nologo -v q
dotnet stubs/Servidor/bin/Debug/net10.0/Servidor.dll "$url" > "${SAIDA_SERVIDOR:-/tmp/servidor-atendimento.log}" 2>&1 &
servidor=$!
trap 'kill $servidor 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$porta") 2>/dev/null && break
  sleep 0.2
done
echo "servidor em $url (saída em ${SAIDA_SERVIDOR:-/tmp/servidor-atendimento.log})"
export ATENDIMENTO_API_URL="$url"
export ATENDIMENTO_MAPS_URL="$url/maps/api"
export ATENDIMENTO_HOST_INTERNET=localhost
export ATENDIMENTO_FACEBOOK_DIALOG_URL="$url/facebook/dialog/oauth"
export ATENDIMENTO_FACEBOOK_GRAPH_URL="$url/facebook"
export ATENDIMENTO_FACEBOOK_SMS_URL="$url/facebook/sms"
dotnet stubs/Dispositivo/bin/Debug/net10.0/Dispositivo.dll
